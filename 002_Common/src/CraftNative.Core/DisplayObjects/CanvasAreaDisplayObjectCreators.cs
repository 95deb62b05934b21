/*
 * Turns canvas area values into display text, and directions also into an image, through the
 * CanvasAreaSizeManager singleton.
 */
using BCL.Core.DisplayObject;
using CraftNative.Core.Models;

namespace CraftNative.Core.DisplayObjects
{
    public class CanvasAreaTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            // The generic model value is first cast to CanvasAreaType before the manager is asked
            // for its display string.
            return CanvasAreaSizeManager.Instance.GetAreaTypeDisplayString(Cast<CanvasAreaType>(modelValue));
        }
    }

    public class CanvasAreaDirectionDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionDisplayString(Cast<CanvasAreaDirection>(modelValue));
        }

        /// <summary>
        /// Only directions supply an image path; area types use the base class's behaviour.
        /// </summary>
        protected override string GetImagePath(T modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionImagePath(Cast<CanvasAreaDirection>(modelValue));
        }
    }
}

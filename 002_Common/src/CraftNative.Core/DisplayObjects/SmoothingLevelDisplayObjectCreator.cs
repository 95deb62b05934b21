/*
 * Gives only the display label for the image-trace smoothing levels by overriding GetDisplayName,
 * and leaves the other hooks to the base class.
 */
using BCL.Core.DisplayObject;
using CraftNative.Core.Models;
using CraftNative.Resources.Strings;
using CraftNative.Core.Services;

namespace CraftNative.Core.DisplayObjects
{
	using Resources = CraftNative.Resources.Strings.Resources;
	public class SmoothingLevelDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
	{
		protected override string GetDisplayName(T modelValue)
		{
			var value = Cast<ImageTraceManager.SmoothingLevel>(modelValue);

			// LOW, MEDIUM and HIGH map to their localized labels, and any other value shows an
			// empty label; MEDIUM uses the resource key ending in MID.
			switch (value)
			{
				case ImageTraceManager.SmoothingLevel.LOW: return Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_LOW;
				case ImageTraceManager.SmoothingLevel.MEDIUM: return Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_MID;
				case ImageTraceManager.SmoothingLevel.HIGH: return Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_HIGH;
				default: return "";
			}
		}
	}
}

/*
 * Supplies the object tools of the main window. The icon table also serves as the list of tools.
 * Each tool's display object gets its icon path from IImagePathService and its tooltip from a
 * resource key built from the type's name.
 */
using System.Collections.Generic;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Models;

namespace CraftNative.Core.Services
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The object tools of the main window, in their order, with their icons and tooltips.
    public class ObjectListServiceBase : IObjectListService
    {
        static readonly Dictionary<ObjectTypes, ImageResourceTypes> Icons = new Dictionary<ObjectTypes, ImageResourceTypes>
        {
            { ObjectTypes.Text, ImageResourceTypes.Text },
            { ObjectTypes.FileImport, ImageResourceTypes.Image },
            { ObjectTypes.ImageTrace, ImageResourceTypes.ImageTrace },
            { ObjectTypes.Path, ImageResourceTypes.Path },
            { ObjectTypes.Freehand, ImageResourceTypes.FreeHand },
            { ObjectTypes.Rhinestone, ImageResourceTypes.Rhinestone },
        };

        public IEnumerable<ObjectTypes> GetObjectList()
        {
            // The tools are the dictionary's keys, so a new tool needs an entry in Icons.
            return Icons.Keys;
        }

        public ObjectModeDisplayObject GetObjectDisplayObject(ObjectTypes type)
        {
            // A type that is not in Icons throws KeyNotFoundException. The key is upper-cased, so
            // ObjectTypes.FileImport looks up TOOLTIP_OBJECT_FILEIMPORT.
            var item = new ObjectModeDisplayObject
            {
                Type = type,
                Icon = CDI.Resolve<IImagePathService>().GetImagePath(Icons[type]),
                ToolTip = Resources.ResourceManager.GetString("TOOLTIP_OBJECT_" + type.ToString().ToUpperInvariant(), Resources.Culture),
            };
            // Only image trace gets a tooltip title; every other tool leaves it unset.
            if (type == ObjectTypes.ImageTrace)
            {
                item.ToolTipTitle = Resources.TITLE_IMAGE_TRACE;
            }
            return item;
        }
    }
}

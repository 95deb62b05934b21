/*
 * Maps each CutDrawType to its localized name and its image name, and builds the choices the user
 * is offered. Perforation is included only while CanvasAccessUtil.ActivatedPerforating is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCL.Core.DisplayObject;
using CraftNative.Core.Utils;
using ScanCanvas.Figure.LineProperty;

namespace CraftNative.Core.DisplayObjects
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The line attributes (cut, draw, perforate) as the lists and menus show them.
    public static class LineAttributeDisplayObjects
    {
        public static string GetDisplayName(CutDrawType type)
        {
            switch (type)
            {
                case CutDrawType.DRAW: return Resources.LINE_ATTRIBUTE_DRAW;
                case CutDrawType.PERFORATION: return Resources.LINE_ATTRIBUTE_PIERCE;
                // CUT, and any value other than DRAW or PERFORATION, shows the cut name.
                default: return Resources.LINE_ATTRIBUTE_CUT;
            }
        }

        /// <summary>
        /// DRAW gives "ic_s_draw".
        /// </summary>
        public static string GetImagePath(CutDrawType type) => "ic_s_" + type.ToString().ToLowerInvariant();

        // The attributes the user may give: perforating lines need their licence.
        public static List<CutDrawType> ActivatedTypes
        {
            get
            {
                // CUT and DRAW are always offered, in that order.
                var types = new List<CutDrawType> { CutDrawType.CUT, CutDrawType.DRAW };
                if (CanvasAccessUtil.ActivatedPerforating)
                {
                    types.Add(CutDrawType.PERFORATION);
                }
                return types;
            }
        }

        public static ObservableCollection<PropertyDisplayObject<CutDrawType>> CreateActivatedCollection()
        {
            // Each call returns a new collection, so the licence check is made at the time of the
            // call.
            return new ObservableCollection<PropertyDisplayObject<CutDrawType>>(ActivatedTypes.Select(type =>
                new PropertyDisplayObject<CutDrawType> { ModelValue = type, DisplayName = GetDisplayName(type), ImagePath = GetImagePath(type) }));
        }
    }
}

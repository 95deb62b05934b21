/*
 * Maps each ImageResourceTypes value to the bare name of an image asset and gives an empty string
 * for any value missing from the table. The table is one private static dictionary shared by all
 * instances and only read after the type is initialized.
 */
using System.Collections.Generic;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    class ImagePathService : IImagePathService
    {
        /// <summary>
        /// The collection initializer calls Add for each entry, so a repeated key throws during
        /// type initialization and every later use of the class fails. Name prefixes group the
        /// assets: ic_ for tool and panel icons, shape_ for shape categories, btn_ic_rs_arrange_
        /// for arrangement buttons, ic_text_ for alignment and path-direction icons, and alert_ for
        /// message dialogs. Some names do not echo their key: MessageQuestion maps to alert_help,
        /// MessageSucceeded to alert_check and ShapeRF to shape_rollfeeder.
        /// </summary>
        static Dictionary<ImageResourceTypes, string> resourceMap = new Dictionary<ImageResourceTypes, string>()
        {
            {ImageResourceTypes.Shape,        "ic_shape"},
            {ImageResourceTypes.Text,         "ic_text"},
            {ImageResourceTypes.Image,        "ic_image"},
            {ImageResourceTypes.ImageTrace,   "ic_imgtrace"},
            {ImageResourceTypes.Path,         "ic_path"},
            {ImageResourceTypes.FreeHand,     "ic_freehand"},
            {ImageResourceTypes.Rhinestone,   "ic_path_rhinestone"},
            {ImageResourceTypes.ShapeBasic,   "shape_basic"},
            {ImageResourceTypes.ShapeBorder,  "shape_border"},
            {ImageResourceTypes.ShapeLogo,    "shape_logo"},
            {ImageResourceTypes.ShapeRS,      "shape_rhinestone"},
            {ImageResourceTypes.ShapeStamp,   "shape_stamp"},
            {ImageResourceTypes.ShapeLE,      "shape_lineembossing"},
            {ImageResourceTypes.ShapeRE,      "shape_regionembossing"},
            {ImageResourceTypes.ShapeFoiling, "shape_foiling"},
            {ImageResourceTypes.ShapeRF,      "shape_rollfeeder"},
            {ImageResourceTypes.ShapePerfLine,"shape_perforating"},
            {ImageResourceTypes.ShapeVinylBlade,"shape_vinylblade"},
            {ImageResourceTypes.Property,     "ic_property"},
            {ImageResourceTypes.Edit,         "ic_edit"},
            {ImageResourceTypes.RhinestoneControl, "ic_rhinestone"},
            {ImageResourceTypes.Layer,        "ic_layer"},
            {ImageResourceTypes.Artboard,     "ic_artboard"},
            {ImageResourceTypes.Arrange_None,       "btn_ic_rs_arrange_none"},
            {ImageResourceTypes.Arrange_Along,      "btn_ic_rs_arrange_along"},
            {ImageResourceTypes.Arrange_Lattice,    "btn_ic_rs_arrange_lattice"},
            {ImageResourceTypes.Arrange_Contour,    "btn_ic_rs_arrange_contour"},
            {ImageResourceTypes.Arrange_Circular,   "btn_ic_rs_arrange_circular"},
            {ImageResourceTypes.Arrange_Fit,        "btn_ic_rs_arrange_fit"},
            {ImageResourceTypes.Horizontal_Left,    "ic_text_align_horizontal_left"},
            {ImageResourceTypes.Horizontal_Center,  "ic_text_align_horizontal_center"},
            {ImageResourceTypes.Horizontal_Right,   "ic_text_align_horizontal_right"},
            {ImageResourceTypes.Horizontal_Distribute,   "ic_text_align_horizontal_distribute"},
            {ImageResourceTypes.Vertical_Bottom,    "ic_text_align_vertical_bottom"},
            {ImageResourceTypes.Vertical_Middle,    "ic_text_align_vertical_middle"},
            {ImageResourceTypes.Vertical_Top,       "ic_text_align_vertical_top"},
            {ImageResourceTypes.PathDirection_StartToEnd, "ic_text_pathdirection_starttoend"},
            {ImageResourceTypes.PathDirection_EndToStart, "ic_text_pathdirection_endtostart"},
            {ImageResourceTypes.MessageInfo,        "alert_info"},
            {ImageResourceTypes.MessageWarning,     "alert_warning"},
            {ImageResourceTypes.MessageQuestion,    "alert_help"},
            {ImageResourceTypes.MessageSucceeded,   "alert_check"},
            {ImageResourceTypes.MessageError,       "alert_error"}
        };

        public string GetImagePath(ImageResourceTypes type)
        {
            string val;
            // A missing key yields an empty string instead of an exception, so callers get an
            // empty name for any unmapped type.
            if (resourceMap.TryGetValue(type, out val))
            {
                return val;
            }
            return "";
        }
    }
}

namespace CraftNative.Mac.Views.CustomTooltip
{
    // The tooltip of the image trace mode's icon, one window for the items that show it.
    public class ImageTraceWindowController : CustomTooltipWindowController
    {
        static ImageTraceWindowController instance;

        public static ImageTraceWindowController Instance => instance ??= new ImageTraceWindowController();
    }
}

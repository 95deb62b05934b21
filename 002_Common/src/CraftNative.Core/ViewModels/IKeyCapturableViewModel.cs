using ScanCanvas.Structures;

namespace CraftNative.Core.ViewModels
{
    // A view model that takes its view's key presses before the controls do.
    public interface IKeyCapturableViewModel
    {
        void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e);

        void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e);
    }
}

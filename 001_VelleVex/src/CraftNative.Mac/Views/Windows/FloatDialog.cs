using System;
using AppKit;

namespace CraftNative.Mac.Views.Windows
{
    // A panel floating beside the main window with a view of the main window taken out of it (DockFloatWindowService);
    // closing it docks the view back.
    public class FloatDialog : NSPanel
    {
    }

    /// <summary>
    /// Each controller creates its own FloatDialog, and the given view controller's view becomes
    /// the panel's content.
    /// </summary>
    public class FloatDialogController : NSWindowController
    {
        public FloatDialogController(NSViewController contentViewController)
        {
            Window = new FloatDialog();
            ContentViewController = contentViewController;
        }
    }
}

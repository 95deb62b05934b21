// Replacement for MvvmCross 5's MvxApplicationDelegate (not served): the app delegate base of a Mac MvvmCross app.
using AppKit;

namespace MvvmCross.Mac.Platform
{
    public class MvxApplicationDelegate : NSApplicationDelegate
    {
    }
}

using CraftNative.Core.Services;
using CraftNative.Mac.Utils;

namespace CraftNative.Mac.Services
{
    public class MainWindowService : IMainWindowService
    {
        public void SetMainWindowTitle(string title)
        {
            if (WindowManager.MainWindow != null)
            {
                WindowManager.MainWindow.Title = title;
            }
        }

        // As the user closes it: its delegate decides what closing the main window does (the program ends).
        public void Close()
        {
            WindowManager.MainWindow?.PerformClose(null);
        }
    }
}

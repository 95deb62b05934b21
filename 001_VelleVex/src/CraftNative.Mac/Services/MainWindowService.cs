using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    public class MainWindowService : IMainWindowService
    {
        public void SetMainWindowTitle(string title)
        {
            if (DialogServiceBase.MainWindow != null)
            {
                DialogServiceBase.MainWindow.Title = title;
            }
        }

        // As the user closes it: its delegate decides what closing the main window does (the program ends).
        public void Close()
        {
            DialogServiceBase.MainWindow?.PerformClose(null);
        }
    }
}

/*
 * Keeps one splash window controller in a static, so every LoginService instance shares it, and
 * asks for sign-in on it. The update dialog runs modally through DialogServiceBase.
 */
using System;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views;

namespace CraftNative.Mac.Services
{
    // The splash shown while the program starts, with its sign-in form; the update dialog.
    public class LoginService : DialogServiceBase, ILoginService
    {
        static SplashWindowController splash;

        public void ShowSplash()
        {
            // An existing splash is reused and brought forward again.
            splash ??= new SplashWindowController();
            splash.ShowWindow(null);
        }

        public void CloseSplash()
        {
            splash?.Close();
            // Cleared so the next ShowSplash creates a fresh controller.
            splash = null;
        }

        public LoginInfo ShowLoginForm(string message)
        {
            // Makes sure the splash exists before asking it for credentials.
            ShowSplash();
            return splash.AskLogin(message);
        }

        // Modal until the user updates or closes it.
        public Tuple<bool, bool> ShowUpdateDialog(bool isMandatoryUpdate, bool isLatest)
        {
            var viewModel = new UpdateDialogViewModel(isMandatoryUpdate, this, isLatest);
            ShowWindow(DialogWindow(viewModel));
            // Read after the modal run ends, so these are the user's final choices.
            return Tuple.Create(viewModel.NeedUpdate, viewModel.AlwaysCheckUpdate);
        }

        public void CloseUpdateDialog()
        {
            // Closes the last window a LoginService showed through ShowWindow; the splash is not
            // one of them.
            Dismiss();
        }
    }
}

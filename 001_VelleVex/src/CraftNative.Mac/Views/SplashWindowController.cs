using AppKit;
using CraftNative.Core.Services;
using Foundation;

namespace CraftNative.Mac.Views
{
    // The splash shown while the program starts, with the sign-in form the start asks on when no saved details sign in.
    [Register("SplashWindowController")]
    public class SplashWindowController : NSWindowController
    {
        LoginInfo login;

        public SplashWindowController() : base("SplashWindow")
        {
        }

        [Outlet]
        NSView loginForm { get; set; }

        [Outlet]
        NSTextField userName { get; set; }

        [Outlet]
        NSSecureTextField password { get; set; }

        [Outlet]
        NSButton keepSignedIn { get; set; }

        [Outlet]
        NSTextField message { get; set; }

        // Runs the form modally until the user signs in (the details given) or quits (null).
        public LoginInfo AskLogin(string errorMessage)
        {
            login = null;
            message.StringValue = errorMessage ?? "";
            password.StringValue = "";
            loginForm.Hidden = false;
            NSApplication.SharedApplication.RunModalForWindow(Window);
            loginForm.Hidden = true;
            return login;
        }

        [Action("signIn:")]
        void SignIn(NSObject sender)
        {
            login = new LoginInfo
            {
                UserName = userName.StringValue,
                Password = password.StringValue,
                SaveAuthInfo = keepSignedIn.State == NSCellStateValue.On,
            };
            NSApplication.SharedApplication.StopModal();
        }

        [Action("quit:")]
        void Quit(NSObject sender)
        {
            NSApplication.SharedApplication.StopModal();
        }
    }
}

/*
 * Backs the sign-out dialog. Log out dismisses the dialog and closes the main window while forget
 * is added to the close checks; Cancel only dismisses the dialog. forget deletes the saved sign-in
 * data, clears the remembered user and the stay-signed-in flag, and saves the settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using MvvmCross.Platform;

namespace CraftNative.Core.ViewModels
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // Signing out: the saved sign-in details are forgotten and the program closes; the next start asks again.
    public class AuthenticationInformationViewModel : BaseDialogViewModel
    {
        readonly List<BaseDialogButton> buttons;

        public AuthenticationInformationViewModel(IBaseDialogService service)
        {
            buttons = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.TITLE_LOGOUT, () =>
                {
                    service.Dismiss();
                    // forget is added only for this one Close call and removed right after it, so
                    // an ordinary close later keeps the saved details.
                    ApplicationManager.Instance.CanCloseFunction += forget;
                    Mvx.Resolve<IMainWindowService>().Close();
                    ApplicationManager.Instance.CanCloseFunction -= forget;
                }, BaseDialogButton.BaseDialogButtonStyleKind.Positive),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, service.Dismiss),
            };
        }

        // Asked last on closing, so only once the rest let the close go through.
        static bool forget()
        {
            var setting = ApplicationSettingManager.Instance.Setting;
            // This runs before the name is blanked below, because the user name is the key the
            // saved data is stored under.
            CDI.Resolve<IProtectedDataService>().Remove(setting.CanvasUser);
            setting.SaveAuthInfo = false;
            setting.CanvasUser = "";
            // Waits until the settings are written, because forget has to return its bool
            // synchronously.
            Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync()).Wait();
            return true;
        }

        public string CanvasUserName => ApplicationSettingManager.Instance.Setting.CanvasUser;

        public override List<BaseDialogButton> CommonButtonList => buttons;
    }
}

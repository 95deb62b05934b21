/*
 * Turns the app's message kinds into MessageData and hands each one to IMessageDialogService.Show
 * through one private Show helper. The helper makes an OK button that sets a local answer to true.
 * For questions it also adds a Cancel button that sets the answer to false. It returns that answer
 * once the service's Show returns, so the result is the user's choice only if Show waits until a
 * button has run. The variants that take an error code get their text from CanvasWorkspaceError
 * and put the code's name in the detail line.
 */
using System.Collections.Generic;
using CraftNative.Core.Models;
using CraftNative.Core.Utils;

namespace CraftNative.Core.Services
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The kinds of message the app shows, each made into MessageData for IMessageDialogService.Show.
    public static class MessageDialogServiceExtension
    {
        public static void ShowError(this IMessageDialogService service, ErrorCode code)
        {
            // The detail line is the enum name of the code; for example, ErrorCode.E00001 shows
            // E00001.
            Show(service, MessageDialogType.Error, Resources.MESSAGE_TITLE_ERROR, CanvasWorkspaceError.GetMessage(code), code.ToString());
        }

        public static void ShowError(this IMessageDialogService service, string message)
        {
            Show(service, MessageDialogType.Error, Resources.MESSAGE_TITLE_ERROR, message);
        }

        // Also records the error under the analytics category of the screen it came from.
        public static void ShowError(this IMessageDialogService service, ErrorCode code, string category)
        {
            // The event is sent before the dialog opens, with the code's name as its label and a
            // value of 1.
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(category, "Error", code.ToString(), 1);
            service.ShowError(code);
        }

        public static void ShowWarning(this IMessageDialogService service, ErrorCode code)
        {
            Show(service, MessageDialogType.Warning, Resources.MESSAGE_TITLE_WARNING, CanvasWorkspaceError.GetMessage(code), code.ToString());
        }

        public static void ShowWarning(this IMessageDialogService service, string message)
        {
            Show(service, MessageDialogType.Warning, Resources.MESSAGE_TITLE_WARNING, message);
        }

        // True when the user answers OK.
        public static bool ShowQuestion(this IMessageDialogService service, string title, string message)
        {
            return Show(service, MessageDialogType.Question, title, message, ask: true);
        }

        public static void ShowTilingWarning(this IMessageDialogService service, string message)
        {
            Show(service, MessageDialogType.Warning, Resources.MESSAGE_TITLE_WARNING, message);
        }

        // True when the user closes the tiling with OK, false to go back to its settings.
        public static bool ShowTilingError(this IMessageDialogService service, string message)
        {
            return Show(service, MessageDialogType.Error, Resources.MESSAGE_TITLE_ERROR, message, ask: true);
        }

        public static void ShowUsbTransferError(this IMessageDialogService service, TransferStatus status, TransferKind kind)
        {
            var title = kind == TransferKind.Firmware ? Resources.MESSAGE_TITLE_FIRM_UPDATE : Resources.MESSAGE_TITLE_ERROR;
            // The resource key is built from the status name, so TransferStatus.Failed looks up
            // ERROR_USB_Failed. A key with no resource gives a null message.
            Show(service, MessageDialogType.Error, title, Resources.ResourceManager.GetString("ERROR_USB_" + status, Resources.Culture));
        }

        static bool Show(IMessageDialogService service, MessageDialogType type, string title, string message, string detail = null, bool ask = false)
        {
            // If no button action runs, the result stays false, just as if Cancel had been
            // pressed.
            var answer = false;
            var buttons = new List<MessageDialogButton>
            {
                new MessageDialogButton(Resources.BUTTON_TITLE_OK, () => answer = true, BaseDialogButton.BaseDialogButtonStyleKind.Positive)
            };
            if (ask)
            {
                buttons.Add(new MessageDialogButton(Resources.BUTTON_TITLE_CANCEL, () => answer = false));
            }
            // The answer is read as soon as this call returns, so the button actions must have run
            // before Show comes back.
            service.Show(new MessageData(type, title, message, detail, buttons));
            return answer;
        }
    }
}

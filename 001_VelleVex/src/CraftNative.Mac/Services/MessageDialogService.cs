/*
 * Shows message dialogs. Each call builds a new MessageDialogController, stores it in the
 * controller field in place of the previous one, and shows its window through the base ShowWindow.
 * Multi-line messages are first wrapped in a view model that holds this service.
 */
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Windows;

namespace CraftNative.Mac.Services
{
    public class MessageDialogService : DialogServiceBase, IMessageDialogService, IWindowService
    {
        MessageDialogController controller;

        public void Show(MessageData messageData)
        {
            controller = new MessageDialogController(messageData);
            ShowWindow(controller.Window);
        }

        public void ShowError(ErrorCode code)
        {
            MessageDialogServiceExtension.ShowError(this, code);
        }

        public void ShowMultiLine(MessageData messageData)
        {
            controller = new MessageDialogController(new MessageMultiLineDialogViewModel(this, messageData));
            ShowWindow(controller.Window);
        }
    }
}

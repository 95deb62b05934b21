using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using Xunit;

namespace CraftNative.Tests.Core
{
    public class MessageDialogTests
    {
        // The user presses one button of the dialog, through its view model, as the dialog window does.
        class Dialog : IMessageDialogService
        {
            public int Press;
            public MessageData Shown;

            public void Show(MessageData messageData)
            {
                Shown = messageData;
                var vm = new MessageDialogViewModel(this, messageData);
                vm.ButtonSelectedCommand.Execute(vm.ButtonList[Press]);
            }

            public void ShowError(ErrorCode code) => MessageDialogServiceExtension.ShowError(this, code);

            public void ShowMultiLine(MessageData messageData) => Show(messageData);

            public void Dismiss()
            {
            }
        }

        [Fact]
        public void AQuestionAnswersWithTheButtonPressedAndAnErrorShowsItsMessage()
        {
            Assert.True(new Dialog { Press = 0 }.ShowQuestion("Print marks", "Hide them?"));
            Assert.False(new Dialog { Press = 1 }.ShowQuestion("Print marks", "Hide them?"));

            var dialog = new Dialog();
            dialog.ShowError(ErrorCode.E11009);
            Assert.Equal(MessageDialogType.Error, dialog.Shown.Type);
            Assert.Equal(CanvasWorkspaceError.GetMessage(ErrorCode.E11009), dialog.Shown.Message);
            Assert.Single(dialog.Shown.ButtonList);
        }
    }
}

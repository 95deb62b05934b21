/*
 * Checks the scripted User dialog on its own. ShowQuestion returns true for button 0 and false for
 * button 1, and ShowError records one error dialog with the code's message and a single button.
 */
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using Xunit;

namespace CraftNative.Tests.Core
{
    public class MessageDialogTests
    {
        [Fact]
        public void AQuestionAnswersWithTheButtonPressedAndAnErrorShowsItsMessage()
        {
            Assert.True(new User { Press = 0 }.ShowQuestion("Print marks", "Hide them?"));
            Assert.False(new User { Press = 1 }.ShowQuestion("Print marks", "Hide them?"));

            var dialog = new User();
            dialog.ShowError(ErrorCode.E11009);
            var shown = Assert.Single(dialog.Shown);
            Assert.Equal(MessageDialogType.Error, shown.Type);
            Assert.Equal(CanvasWorkspaceError.GetMessage(ErrorCode.E11009), shown.Message);
            Assert.Single(shown.ButtonList);
        }
    }
}

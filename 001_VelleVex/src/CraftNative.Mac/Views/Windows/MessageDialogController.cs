/*
 * Fills a nib-based message window from a MessageDialogViewModel when the window loads. When the
 * view model is a MessageMultiLineDialogViewModel, its headed messages replace the single message.
 * Presses go to ButtonSelectedCommand through DialogButtons.
 */
using System.Linq;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using Foundation;

namespace CraftNative.Mac.Views.Windows
{
    // A message: its icon, title, message (or headed messages) and detail, with one button per MessageDialogButton
    // from right to left, identified "button0", "button1"...; a button runs its action and closes the dialog.
    [Register("MessageDialogController")]
    public class MessageDialogController : NSWindowController
    {
        readonly MessageDialogViewModel viewModel;

        /// <summary>
        /// This constructor builds the view model itself from the message data, using the resolved
        /// IMessageDialogService.
        /// </summary>
        public MessageDialogController(MessageData messageData) : this(new MessageDialogViewModel(CDI.Resolve<IMessageDialogService>(), messageData))
        {
        }

        public MessageDialogController(MessageDialogViewModel viewModel) : base("MessageDialog")
        {
            this.viewModel = viewModel;
        }

        [Outlet]
        NSImageView image { get; set; }

        [Outlet]
        NSTextField message { get; set; }

        [Outlet]
        NSTextField detail { get; set; }

        [Outlet]
        NSView buttons { get; set; }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.Title = viewModel.Title ?? "";
            image.Image = NSImage.ImageNamed(viewModel.Image);
            var messages = (viewModel as MessageMultiLineDialogViewModel)?.Messages;
            // Each heading and its text become two lines, so headings "A" and "B" with texts "a"
            // and "b" give "A\na\nB\nb".
            message.StringValue = messages == null ? viewModel.Message ?? "" : string.Join("\n", messages.Select(m => m.Key + "\n" + m.Value));
            detail.StringValue = viewModel.DetailMessage ?? "";
            // Every item of ButtonList must be a MessageDialogButton, since the pressed button is
            // cast back to one before the command runs.
            DialogButtons.Add(buttons, viewModel.ButtonList, button => viewModel.ButtonSelectedCommand.Execute((MessageDialogButton)button));
        }
    }
}

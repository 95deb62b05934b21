/*
 * Shows the update dialog for an UpdateDialogViewModel. The image, message and update button's
 * visibility are copied once when the view loads. The checkbox and the three buttons are bound to
 * the view model's property and commands.
 */
using AppKit;
using CraftNative.Core.ViewModels;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Mac.Views;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // Whether a newer version is to be installed: update, close, the release notes, and the "always check for updates" choice.
    [Register("UpdateDialogViewController")]
    public class UpdateDialogViewController : MvxViewController
    {
        public UpdateDialogViewController() : base("UpdateDialogView")
        {
        }

        public new UpdateDialogViewModel ViewModel
        {
            get => (UpdateDialogViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public override string Title => Resources.FILE_MENU_APP_UPDATE.TrimEnd('.');

        [Outlet]
        NSImageView image { get; set; }

        [Outlet]
        NSTextField message { get; set; }

        [Outlet]
        NSButton alwaysCheckUpdate { get; set; }

        [Outlet]
        NSButton update { get; set; }

        [Outlet]
        NSButton close { get; set; }

        [Outlet]
        NSButton showDetails { get; set; }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // These three values are read once and are not bound, so later changes in the view
            // model do not reach the dialog.
            image.Image = NSImage.ImageNamed(ViewModel.ImagePath);
            message.StringValue = ViewModel.Message;
            // When the installed version is already the latest, the update button is hidden.
            update.Hidden = ViewModel.IsLatest;
            var set = this.CreateBindingSet<UpdateDialogViewController, UpdateDialogViewModel>();
            set.Bind(alwaysCheckUpdate).For(v => v.State).To(vm => vm.AlwaysCheckUpdate);
            // Binding to the "Activated" event runs the command on each button press.
            set.Bind(update).For("Activated").To(vm => vm.UpdateCommand);
            set.Bind(close).For("Activated").To(vm => vm.CloseCommand);
            set.Bind(showDetails).For("Activated").To(vm => vm.ShowDetailsCommand);
            set.Apply();
        }
    }
}

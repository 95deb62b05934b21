using AppKit;
using CoreGraphics;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Windows;
using Foundation;
using MvvmCross.Mac.Views;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The cutting data made for the machine: its buttons export it to a file, send it to the machine or cancel.
    [Register("ExportDialogViewController")]
    public class ExportDialogViewController : MvxViewController
    {
        public new ExportDialogViewModel ViewModel
        {
            get => (ExportDialogViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public override string Title => Resources.FILE_MENU_EXPORT_TRANSFER.TrimEnd('.');

        public override void LoadView()
        {
            View = new NSView(new CGRect(0, 0, 440, 60));
            var buttons = new NSView(new CGRect(20, 15, 400, 30));
            View.AddSubview(buttons);
            DialogButtons.Add(buttons, ViewModel.CommonButtonList, button => ViewModel.ButtonSelectedCommand.Execute(button));
        }
    }
}

/*
 * Runs the weeding box dialog on a WeedingBoxDialogViewModel. ViewDidLoad binds the box type popup
 * before the base class calls InitializeViews and SetBindings. InitializeViews adds the dialog
 * buttons. SetBindings ties the spacing field to the view model and disables it for a fixed size
 * box.
 */
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.Converters;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Mac.Views.Windows;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;

    // The weeding box dialog: the box's type and its spacing from the shapes; OK adds it round the selection.
    [Register("WeedingBoxViewController")]
    public class WeedingBoxViewController : ViewControllerBase
    {
        public WeedingBoxViewController() : base("WeedingBoxView", NSBundle.MainBundle)
        {
        }

        public new WeedingBoxDialogViewModel ViewModel
        {
            get => (WeedingBoxDialogViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Trailing dots of the menu title are dropped for the window title.
        /// </summary>
        public override string Title => Resources.EDIT_MENU_CREATE_WEEDING_BOX.TrimEnd('.');

        // Before the base class has the buttons apply the fields first, which would show the old choice again.
        public override void ViewDidLoad()
        {
            popupType.BindList(ViewModel.WeedBoxTypeCollection, ViewModel, () => ViewModel.SelectedWeedBoxType, type => ViewModel.SelectedWeedBoxType = type);
            base.ViewDidLoad();
        }

        protected override void InitializeViews()
        {
            // Editing values are applied before ButtonSelectedCommand runs, so the command sees
            // the spacing that was just typed.
            DialogButtons.Add(buttonArea, ViewModel.CommonButtonList, button =>
            {
                ApplyEditingValues();
                ViewModel.ButtonSelectedCommand.Execute(button);
            });
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<WeedingBoxViewController, WeedingBoxDialogViewModel>();
            // The spacing field binds value, step, unit and decimal places but no range, unlike
            // the tiling dialog's fields.
            numericUpDownSpacing.Bind(set)
                .With(v => v.Value, vm => vm.Spacing)
                .With(v => v.Step, vm => vm.Step)
                .With(v => v.Unit, vm => vm.Unit)
                .With(v => v.Decimal, vm => vm.Decimal);
            // A fixed size box has no spacing.
            set.Bind(numericUpDownSpacing.Controller).For(v => v.Enabled).To(vm => vm.IsFixedSize).WithConversion(new InvertBoolConverter(), null);
            // Both the field bindings and the enabled binding start only once the set is applied.
            set.Apply();
        }

        [Outlet]
        NSPopUpButton popupType { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownSpacing { get; set; }

        [Outlet]
        NSView buttonArea { get; set; }
    }
}

/*
 * Wires each edit panel button to a view-model command in one of two ways. Buttons whose command
 * takes a parameter (flip direction, alignment position, distribution, pathfinder kind) are
 * connected in InitializeViews with BindCommand and a fixed argument, so several buttons share one
 * command. Buttons with parameterless commands, such as crop, path fitting, convert to shape and
 * the three dialogs, go through an MvvmCross binding set in SetBindings. That set also hides the
 * crop and weeding box buttons when the view model disables them.
 */
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The edit panel: flip, align, distribute, overlap (weld, divide, remove, subtract, crop), text on a path, text to shapes, and the offset, resize and weeding box dialogs.
    [Register("EditViewController")]
    public class EditViewController : ViewControllerBase
    {
        public EditViewController() : base("EditView", NSBundle.MainBundle)
        {
        }

        public new EditViewModel ViewModel
        {
            get => (EditViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public override string Title => CraftNative.Resources.Strings.Resources.TITLE_EDIT;

        [Outlet]
        NSButton buttonFlipHorizontal { get; set; }

        [Outlet]
        NSButton buttonFlipVertical { get; set; }

        [Outlet]
        NSButton buttonAlignLeft { get; set; }

        [Outlet]
        NSButton buttonAlignCenter { get; set; }

        [Outlet]
        NSButton buttonAlignRight { get; set; }

        [Outlet]
        NSButton buttonAlignTop { get; set; }

        [Outlet]
        NSButton buttonAlignMiddle { get; set; }

        [Outlet]
        NSButton buttonAlignBottom { get; set; }

        [Outlet]
        NSButton buttonDistributeHorizontal { get; set; }

        [Outlet]
        NSButton buttonDistributeVertical { get; set; }

        [Outlet]
        NSButton buttonWeld { get; set; }

        [Outlet]
        NSButton buttonDivide { get; set; }

        [Outlet]
        NSButton buttonRemoveOverlap { get; set; }

        [Outlet]
        NSButton buttonSubtract { get; set; }

        [Outlet]
        NSButton buttonCrop { get; set; }

        [Outlet]
        NSButton buttonPathFitting { get; set; }

        [Outlet]
        NSButton buttonConvertToShape { get; set; }

        [Outlet]
        NSButton buttonOffset { get; set; }

        [Outlet]
        NSButton buttonResize { get; set; }

        [Outlet]
        NSButton buttonWeedingBox { get; set; }

        protected override void InitializeViews()
        {
            // The argument is fixed per button: both flip buttons run FlipCommand and differ only
            // in the FlipDirection they pass.
            buttonFlipHorizontal.BindCommand(ViewModel.FlipCommand, FlipDirection.HORIZONTAL);
            buttonFlipVertical.BindCommand(ViewModel.FlipCommand, FlipDirection.VERTICAL);
            // Six buttons share AlignCommand, each passing its own AlignmentPosition.
            buttonAlignLeft.BindCommand(ViewModel.AlignCommand, AlignmentPosition.LEFT);
            buttonAlignCenter.BindCommand(ViewModel.AlignCommand, AlignmentPosition.CENTER);
            buttonAlignRight.BindCommand(ViewModel.AlignCommand, AlignmentPosition.RIGHT);
            buttonAlignTop.BindCommand(ViewModel.AlignCommand, AlignmentPosition.TOP);
            buttonAlignMiddle.BindCommand(ViewModel.AlignCommand, AlignmentPosition.MIDDLE);
            buttonAlignBottom.BindCommand(ViewModel.AlignCommand, AlignmentPosition.BOTTOM);
            // Distribution has its own command but takes values of the same AlignmentPosition
            // enumeration.
            buttonDistributeHorizontal.BindCommand(ViewModel.DistributeCommand, AlignmentPosition.DISTRIBUTE_HORIZONTAL);
            buttonDistributeVertical.BindCommand(ViewModel.DistributeCommand, AlignmentPosition.DISTRIBUTE_VERTICAL);
            // Four of the overlap operations share PathfinderCommand with a PathfinderKind; crop
            // is bound below as a separate command.
            buttonWeld.BindCommand(ViewModel.PathfinderCommand, PathfinderKind.Weld);
            buttonDivide.BindCommand(ViewModel.PathfinderCommand, PathfinderKind.Divide);
            buttonRemoveOverlap.BindCommand(ViewModel.PathfinderCommand, PathfinderKind.OverlapRemove);
            buttonSubtract.BindCommand(ViewModel.PathfinderCommand, PathfinderKind.Subtract);
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<EditViewController, EditViewModel>();
            // The command is named with nameof, so renaming the view-model property breaks the
            // build instead of silently unbinding the button.
            set.BindCommand(buttonCrop, nameof(ViewModel.CropCommand));
            set.BindCommand(buttonPathFitting, nameof(ViewModel.PathFittingCommand));
            set.BindCommand(buttonConvertToShape, nameof(ViewModel.ConvertToShapeCommand));
            set.BindCommand(buttonOffset, nameof(ViewModel.ShowOffsetDialogCommand));
            set.BindCommand(buttonResize, nameof(ViewModel.ShowStretchPercentDialogCommand));
            set.BindCommand(buttonWeedingBox, nameof(ViewModel.ShowWeedingBoxDialogCommand));
            // Crop and weeding box are hidden, not disabled, when their ShouldEnable flag is
            // false; the converter inverts the flag into Hidden.
            set.Bind(buttonCrop).For(v => v.Hidden).To(vm => vm.ShouldEnableForCrop).WithConversion(new Converters.InvertBoolConverter());
            set.Bind(buttonWeedingBox).For(v => v.Hidden).To(vm => vm.ShouldEnableForWeedingBox).WithConversion(new Converters.InvertBoolConverter());
            // Apply activates the bindings collected in this set; the command hookups made in
            // InitializeViews are separate calls outside it.
            set.Apply();
        }
    }
}

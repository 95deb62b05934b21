/*
 * Connects the work area panel's controls to EditAreaViewModel in two ways. The three pop-up menus
 * are wired in InitializeViews through BindList, with a getter and setter for the selected value.
 * The check boxes and number fields are bound in SetBindings through an MvvmCross binding set.
 * Each number field binds its value, limits, step, decimals and unit, so the view model decides
 * the range and format for the current unit. Every view-model property change calls
 * RemoveFirstResponderFromTextField.
 */
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.CustomControl;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The work area panel: the mat type, direction and size, the unit, and the mat, grid, ruler and print mark shown.
    [Register("EditAreaViewController")]
    public class EditAreaViewController : ViewControllerBase
    {
        public EditAreaViewController() : base("EditAreaView", NSBundle.MainBundle)
        {
        }

        public new EditAreaViewModel ViewModel
        {
            get => (EditAreaViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        public override string Title => CraftNative.Resources.Strings.Resources.TITLE_ARTBOARD;

        [Outlet]
        NSPopUpButton popupCanvasType { get; set; }

        [Outlet]
        NSPopUpButton popupDirection { get; set; }

        [Outlet]
        NSPopUpButton popupUnit { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownWidth { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownHeight { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownGridSize { get; set; }

        [Outlet]
        NSButton checkBoxMat { get; set; }

        [Outlet]
        NSButton checkBoxGrid { get; set; }

        [Outlet]
        NSButton checkBoxGridSnap { get; set; }

        [Outlet]
        NSButton checkBoxRuler { get; set; }

        [Outlet]
        NSButton checkBoxPrintMark { get; set; }

        protected override void InitializeViews()
        {
            var vm = ViewModel;
            // Each pop-up gets its display list plus a getter and setter of the view model's
            // selected value, passed as lambdas rather than as a binding expression.
            popupCanvasType.BindList(vm.CanvasTypeDisplayCollection, vm, () => vm.SelectedCanvasAreaType, type => vm.SelectedCanvasAreaType = type);
            popupDirection.BindList(vm.DirectionDisplayCollection, vm, () => vm.SelectedDirection, direction => vm.SelectedDirection = direction);
            popupUnit.BindList(vm.UnitDisplayCollection, vm, () => vm.SelectedUnit, unit => vm.SelectedUnit = unit);
            // The handler ignores the property name, so it runs on a change of any view-model
            // property.
            ViewModel.PropertyChanged += (sender, e) => RemoveFirstResponderFromTextField();
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<EditAreaViewController, EditAreaViewModel>();
            set.Bind(popupDirection).For(v => v.Enabled).To(vm => vm.ShouldEnableForDirection);
            set.Bind(checkBoxMat).For(v => v.State).To(vm => vm.MatImageVisible);
            set.Bind(checkBoxMat).For(v => v.Enabled).To(vm => vm.ShouldEnableForMatVisible);
            set.Bind(checkBoxGrid).For(v => v.State).To(vm => vm.GridVisible);
            set.Bind(checkBoxGridSnap).For(v => v.State).To(vm => vm.GridSnapEnable);
            set.Bind(checkBoxRuler).For(v => v.State).To(vm => vm.RulerVisible);
            set.Bind(checkBoxPrintMark).For(v => v.State).To(vm => vm.PrintMarkVisible);
            // Hidden is the inverse of ShouldShowPrintMark, hence the converter.
            set.Bind(checkBoxPrintMark).For(v => v.Hidden).To(vm => vm.ShouldShowPrintMark).WithConversion(new Converters.InvertBoolConverter());
            // Width and height share the minimum, step, decimals and unit, but each has its own
            // maximum and its own enabled flag.
            numericUpDownWidth.Bind(set).With(v => v.Value, vm => vm.AreaWidth).With(v => v.Enabled, vm => vm.ShouldEnableForAreaWidth)
                .With(v => v.MinValue, vm => vm.AreaSizeMinValue).With(v => v.MaxValue, vm => vm.AreaSizeWidthMaxValue)
                .With(v => v.Step, vm => vm.Step).With(v => v.Decimal, vm => vm.Decimal).With(v => v.Unit, vm => vm.DisplayUnit);
            numericUpDownHeight.Bind(set).With(v => v.Value, vm => vm.AreaHeight).With(v => v.Enabled, vm => vm.ShouldEnableForAreaHeight)
                .With(v => v.MinValue, vm => vm.AreaSizeMinValue).With(v => v.MaxValue, vm => vm.AreaSizeHeightMaxValue)
                .With(v => v.Step, vm => vm.Step).With(v => v.Decimal, vm => vm.Decimal).With(v => v.Unit, vm => vm.DisplayUnit);
            numericUpDownGridSize.Bind(set).With(v => v.Value, vm => vm.GridSize)
                .With(v => v.MinValue, vm => vm.DispGridSizeMinValue).With(v => v.MaxValue, vm => vm.DispGridSizeMaxValue)
                .With(v => v.Step, vm => vm.Step).With(v => v.Decimal, vm => vm.Decimal).With(v => v.Unit, vm => vm.DisplayUnit);
            // Set directly rather than bound: a typed grid size is taken on focus loss only when
            // this view-model function returns true for it, while Return always takes it.
            numericUpDownGridSize.Controller.ShouldUpdateOnLostFocus = ViewModel.ShouldUpdateValueOnLostFocusGridSize;
            // Apply comes last so all bindings added above, including the chained ones of the
            // number fields, take effect together.
            set.Apply();
        }
    }
}

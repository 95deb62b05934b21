/*
 * Drives a resize dialog that edits width and height percentages and an aspect-ratio checkbox, all
 * bound to ShapeStretchDialogViewModel. The spinner limits are fixed in SetBindings rather than
 * bound, and closing the window runs the view model's ClosingWindowCommand. OK runs
 * ApplyEditingValues and then sends the first button entry, while Cancel sends the second. Each
 * view-model property change calls RemoveFirstResponderFromTextField.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Resources.Strings;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Mac.Views
{
    using Strings = CraftNative.Resources.Strings;
    using Resources = CraftNative.Resources.Strings.Resources;

    [Register("ShapeStretchViewController")]
    public class ShapeStretchViewController : ViewControllerBase
    {
        public ShapeStretchViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShapeStretchViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Passes nib name ShapeStretchView and the main bundle to the base, for creating the
        /// controller in code.
        /// </summary>
        public ShapeStretchViewController() : base("ShapeStretchView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        protected override void InitializeViews()
        {
            labelWidth.StringValue = Resources.LABEL_WIDTH;
            labelHeight.StringValue = Resources.LABEL_HEIGHT;
            buttonOK.Title = Strings.Resources.BUTTON_TITLE_OK;
            buttonCancel.Title = Strings.Resources.BUTTON_TITLE_CANCEL;
            checkBoxRatio.Title = Resources.CHECKBOX_STRETCH_ASPECT_RATIO;

            // ApplyEditingValues runs first so its effect on the view model comes before the OK
            // command; Cancel goes straight to entry 1.
            buttonOK.Activated += (sender, e) =>
                    {
                        ApplyEditingValues();
                        ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
                    };

            buttonCancel.Activated += (sender, e) =>
                    {
                        ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[1]);
                    };

            // From here on, each view-model property change calls
            // RemoveFirstResponderFromTextField through ViewModel_PropertyChanged.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<ShapeStretchViewController, ShapeStretchDialogViewModel>();
            set.Bind(checkBoxRatio).For(v => v.State).To(vm => vm.KeepAspectRatio);
            // Enabled follows ShouldEnableForAspectRatio separately from the checkbox state, which
            // is bound to KeepAspectRatio.
            set.Bind(checkBoxRatio).For(v => v.Enabled).To(vm => vm.ShouldEnableForAspectRatio);

            // Only Value is bound; the limits below are fixed numbers, for example a width between
            // 5 and 2000 with Step 10 and Decimal 1, shown in percent units.
            numericUpDownWidth.Bind(set).With(v => v.Value, _vm => _vm.StretchPercentX);
            numericUpDownWidth.Decimal = 1;
            numericUpDownWidth.MaxValue = 2000;
            numericUpDownWidth.MinValue = 5;
            numericUpDownWidth.Step = 10;
            numericUpDownWidth.Unit = Resources.LABEL_UNIT_PERCENT;

            // Height repeats the width limits exactly, so changing one range means changing both
            // blocks.
            numericUpDownHeight.Bind(set).With(v => v.Value, _vm => _vm.StretchPercentY);
            numericUpDownHeight.Decimal = 1;
            numericUpDownHeight.MaxValue = 2000;
            numericUpDownHeight.MinValue = 5;
            numericUpDownHeight.Step = 10;
            numericUpDownHeight.Unit = Resources.LABEL_UNIT_PERCENT;

            // Apply is called after both spinners have been given the set.
            set.Apply();
        }


        /// <summary>
        /// Lists both numeric fields for the base class, width first.
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            return new NumericUpDownView[]
            {
                numericUpDownWidth,
                numericUpDownHeight
            };
        }

        public new ShapeStretchView View
        {
            // The cast throws if the root view is of another type.
            get { return (ShapeStretchView)base.View; }
        }

        public new ShapeStretchDialogViewModel ViewModel
        {
            get { return (ShapeStretchDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title
        {
            get
            {
                return Strings.Resources.TITLEBAR_RESIZE_SCALE;
            }
        }

        /// <summary>
        /// Base close handling runs first, then the view model's ClosingWindowCommand executes with
        /// no parameter.
        /// </summary>
        protected override void OnWindowClose()
        {
            base.OnWindowClose();
            ViewModel.ClosingWindowCommand.Execute();
        }

        /// <summary>
        /// Both arguments are ignored; every property change leads to the same call.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RemoveFirstResponderFromTextField();
        }

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSButton checkBoxRatio { get; set; }

        [Outlet]
        NSTextField labelHeight { get; set; }

        [Outlet]
        NSTextField labelWidth { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownHeight { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownWidth { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is set; null outlets are skipped.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (buttonCancel != null)
            {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (buttonOK != null)
            {
                buttonOK.Dispose();
                buttonOK = null;
            }

            if (checkBoxRatio != null)
            {
                checkBoxRatio.Dispose();
                checkBoxRatio = null;
            }

            if (labelHeight != null)
            {
                labelHeight.Dispose();
                labelHeight = null;
            }

            if (labelWidth != null)
            {
                labelWidth.Dispose();
                labelWidth = null;
            }

            if (numericUpDownHeight != null)
            {
                numericUpDownHeight.Dispose();
                numericUpDownHeight = null;
            }

            if (numericUpDownWidth != null)
            {
                numericUpDownWidth.Dispose();
                numericUpDownWidth = null;
            }
        }
    }
}

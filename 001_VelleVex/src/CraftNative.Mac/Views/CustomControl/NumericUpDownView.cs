/*
 * Builds a number control in code. The view creates a NumericUpDownController in either
 * constructor, and once the nib is loaded the controller adds a text field and two arrow buttons
 * to the view. The controller owns the value and its limits, step, decimals, unit and enabled
 * flag, and a change to value, decimals, unit or enabled flag redraws the field through Show. A
 * small fluent binder adds bindings from controller members to view-model members in an MvvmCross
 * set. NumericUpDownValueBinding carries the controller's ValueChanged event back to the view
 * model.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;

namespace CraftNative.Mac.Views.CustomControl
{
    // A number field with up and down buttons; its controller keeps the value. The field and buttons are
    // identified by the view's identifier followed by "Field", "Up" and "Down".
    [Register("NumericUpDownView")]
    public class NumericUpDownView : NSView
    {
        public NumericUpDownView(IntPtr handle) : base(handle)
        {
            Controller = new NumericUpDownController();
        }

        [Export("initWithCoder:")]
        public NumericUpDownView(NSCoder coder) : base(coder)
        {
            Controller = new NumericUpDownController();
        }

        public NumericUpDownController Controller { get; }

        public double MaxValue { get => Controller.MaxValue; set => Controller.MaxValue = value; }
        public double MinValue { get => Controller.MinValue; set => Controller.MinValue = value; }
        public double Step { get => Controller.Step; set => Controller.Step = value; }
        public int Decimal { get => Controller.Decimal; set => Controller.Decimal = value; }
        public string Unit { get => Controller.Unit; set => Controller.Unit = value; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Attach sizes the subviews from Bounds and names them from Identifier, so it runs
            // once the view has been set up from the nib.
            Controller.Attach(this);
        }

        // numericUpDown.Bind(set).With(v => v.Value, vm => vm.X): binds the controller's members to the view model's.
        public NumericUpDownBinder<TView, TViewModel> Bind<TView, TViewModel>(MvxFluentBindingDescriptionSet<TView, TViewModel> set)
            where TView : class, IMvxBindingContextOwner
        {
            return new NumericUpDownBinder<TView, TViewModel>(Controller, set);
        }
    }

    public class NumericUpDownBinder<TView, TViewModel> where TView : class, IMvxBindingContextOwner
    {
        readonly NumericUpDownController controller;
        readonly MvxFluentBindingDescriptionSet<TView, TViewModel> set;

        public NumericUpDownBinder(NumericUpDownController controller, MvxFluentBindingDescriptionSet<TView, TViewModel> set)
        {
            this.controller = controller;
            this.set = set;
        }

        public NumericUpDownBinder<TView, TViewModel> With(Expression<Func<NumericUpDownController, object>> target, Expression<Func<TViewModel, object>> source)
        {
            // Each call adds one binding to the shared set and returns the binder so calls chain;
            // nothing takes effect until the caller applies the set.
            set.Bind(controller).For(target).To(source);
            return this;
        }
    }

    // The value of a NumericUpDownView: kept within MinValue..MaxValue, rounded to Decimal places, shown with its Unit.
    // It changes by Step with the buttons, and from the field when the user presses Return or leaves it.
    public class NumericUpDownController : NSObject
    {
        NSTextField field;
        NSButton up;
        NSButton down;
        double value;
        int decimals;
        string unit = "";
        bool enabled = true;

        public event EventHandler ValueChanged;

        public double MaxValue { get; set; } = double.MaxValue;
        public double MinValue { get; set; } = double.MinValue;
        public double Step { get; set; } = 1;

        // Whether a value typed in the field is taken when the field loses focus (Return always takes it).
        public Func<double, bool> ShouldUpdateOnLostFocus { get; set; }

        public double Value
        {
            get => value;
            set
            {
                // Setting Value directly skips clamping and rounding and raises no ValueChanged;
                // only Change raises the event.
                this.value = value;
                Show();
            }
        }

        public int Decimal
        {
            get => decimals;
            set
            {
                // Negative counts become 0, because Math.Round throws on a negative number of
                // digits.
                decimals = Math.Max(0, value);
                Show();
            }
        }

        public string Unit
        {
            get => unit;
            set
            {
                // Null is stored as an empty string so Apply and Show can read unit.Length without
                // a null check.
                unit = value ?? "";
                Show();
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                Show();
            }
        }

        internal void Attach(NumericUpDownView view)
        {
            var size = view.Bounds.Size;
            // Each button is a square of half the view's height at the right edge, up above down,
            // and the field fills the rest; for a 100 by 24 view the field is 88 wide and both
            // buttons are 12 by 12 at x 88.
            var half = size.Height / 2;
            field = new NSTextField { Frame = new CGRect(0, 0, size.Width - half, size.Height), Identifier = view.Identifier + "Field" };
            up = new NSButton { Frame = new CGRect(size.Width - half, half, half, half), Identifier = view.Identifier + "Up", Title = "▲" };
            down = new NSButton { Frame = new CGRect(size.Width - half, 0, half, half), Identifier = view.Identifier + "Down", Title = "▼" };
            field.AutoresizingMask = NSViewResizingMask.WidthSizable;
            up.AutoresizingMask = down.AutoresizingMask = NSViewResizingMask.MinXMargin;
            // Only this Return path passes true, which skips the ShouldUpdateOnLostFocus check.
            field.Activated += (sender, e) => Apply(true);
            // Button steps also go through Change; with Step 1, MaxValue 10 and Value 9.5, Up
            // gives 10.5, which is clamped to 10.
            up.Activated += (sender, e) => Change(Value + Step);
            down.Activated += (sender, e) => Change(Value - Step);
            view.AddSubview(field);
            view.AddSubview(up);
            view.AddSubview(down);
            Show();
        }

        // Takes the value typed in the field, as when the field loses focus.
        public void SetValidateValueToTextField()
        {
            Apply(false);
        }

        public void EndEditing()
        {
            if (field?.Window?.FirstResponder == field)
            {
                field.Window.MakeFirstResponder(null);
            }
        }

        void Apply(bool returnPressed)
        {
            if (field == null)
            {
                return;
            }
            // The unit text is stripped before parsing, so with Unit "mm" the text "12.5 mm"
            // parses as 12.5 in a culture that uses a dot as the decimal separator.
            var text = unit.Length > 0 ? field.StringValue.Replace(unit, "") : field.StringValue;
            // Text that does not parse, or a lost-focus value the callback refuses, is dropped and
            // Show rewrites the current value; with no callback set, the null result counts as
            // accepting.
            if (double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out var typed)
                && (returnPressed || ShouldUpdateOnLostFocus?.Invoke(typed) != false))
            {
                Change(typed);
            }
            else
            {
                Show();
            }
        }

        void Change(double newValue)
        {
            // Clamp first, then round: with Decimal 1, typing 3.456 gives 3.5, and typing -4 with
            // MinValue 0 gives 0; Math.Clamp throws if MinValue exceeds MaxValue.
            newValue = Math.Round(Math.Clamp(newValue, MinValue, MaxValue), decimals);
            // The event fires only on a real change, so pressing Up at MaxValue raises nothing,
            // though the field is still redrawn.
            var changed = newValue != value;
            Value = newValue;
            if (changed)
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void Show()
        {
            // Properties set before Attach only store their value; the field shows them once
            // Attach calls Show.
            if (field == null)
            {
                return;
            }
            var text = value.ToString("F" + decimals, CultureInfo.CurrentCulture);
            field.StringValue = unit.Length > 0 ? text + " " + unit : text;
            field.Enabled = up.Enabled = down.Enabled = enabled;
        }
    }

    // The two-way "Value" binding of a NumericUpDownController (registered in Setup.FillTargetFactories).
    public class NumericUpDownValueBinding : MvxTargetBinding<NumericUpDownController, double>
    {
        public NumericUpDownValueBinding(NumericUpDownController controller) : base(controller)
        {
            controller.ValueChanged += OnValueChanged;
        }

        protected override void SetValue(double value)
        {
            // Goes through Value, not Change, so a value from the view model is shown as given,
            // unclamped, and is not echoed back as ValueChanged.
            Target.Value = value;
        }

        public override void Dispose()
        {
            Target.ValueChanged -= OnValueChanged;
        }

        void OnValueChanged(object sender, EventArgs e)
        {
            FireValueChanged(Target.Value);
        }
    }
}

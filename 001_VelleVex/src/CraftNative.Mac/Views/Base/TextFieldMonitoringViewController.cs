/*
 * Lets a plain view controller commit edits in its numeric fields. At load, it gathers the
 * controllers of every NumericUpDownView under the root view into a TextFieldMonitoring helper. It
 * also gives each button that has no action selector a click handler. That handler pushes each
 * field's validated value, ends its editing, and posts the toolbar's exit-text notification. The
 * helper's controller list stays null until ViewDidLoad fills it, so both public calls need the
 * view to be loaded first.
 */
using AppKit;
using System;
using System.Collections.Generic;
using System.Linq;
using CraftNative.Mac.Views.CustomControl;
using Foundation;
using CraftNative.Mac.Utils;

namespace CraftNative.Mac.Views.Base
{
    public class TextFieldMonitoringViewController : NSViewController
    {
        TextFieldMonitoring monitoring;

        public TextFieldMonitoringViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TextFieldMonitoringViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TextFieldMonitoringViewController(string viewName, NSBundle bundle) : base(viewName, bundle)
        {
            Initialize();
        }

        public TextFieldMonitoringViewController()
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, so the helper exists before ViewDidLoad runs.
        /// </summary>
        void Initialize()
        {
            monitoring = new TextFieldMonitoring(this);
        }

        public void RemoveFirstResponderFromTextField()
        {
            monitoring.RemoveFirstResponderFromTextField();
        }

		/// <summary>
		/// Override this to change which fields are committed. The default walks all subviews of
		/// View.
		/// </summary>
		protected virtual IEnumerable<NumericUpDownView> InitializeTextFields()
		{
			return ViewUtil.GetAllSubViews(View).OfType<NumericUpDownView>();
		}

		public override void ViewDidLoad()
        {
            base.ViewDidLoad();
			var buttons = ViewUtil.GetAllSubViews(View).OfType<NSButton>();
            foreach (var b in buttons)
            {
                // Buttons wired to a selector are skipped, so only action-less buttons commit the
                // fields on click.
                if (b.Action == null)
                {
                    b.Activated += (o, e) =>
                    {
                        SetValidateValueToTextField();
                    };
                }
            }
            // This runs after the base load, so the subview walk sees the loaded view hierarchy.
            monitoring.InitializeTextFields(InitializeTextFields());
        }
        protected void SetValidateValueToTextField()
        {
            monitoring.ApplyEditingValues();
            // Posted with no sender object, after the values are applied and editing has ended.
            NSNotificationCenter.DefaultCenter.PostNotificationName(ToolBarViewController.ExitTextObserverName, null);
        }
    }

    /// <summary>
    /// Keeps the NumericUpDownControllers of one screen and runs commit or end-editing over all of
    /// them.
    /// </summary>
    class TextFieldMonitoring : NSObject
    {
        NSViewController vc;
        IList<NumericUpDownController> numericUpDownControllers;

        public TextFieldMonitoring(NSViewController viewController)
        {
            this.vc = viewController;
        }

        public void InitializeTextFields(IEnumerable<NumericUpDownView> textFields)
        {
            // ToList takes a snapshot, so fields added to the view later are not tracked.
            numericUpDownControllers = textFields.Select(v => v.Controller).ToList();
        }

		public void ApplyEditingValues()
		{
			foreach (var controller in numericUpDownControllers)
				controller.SetValidateValueToTextField();
            // Values are committed before editing ends on the same controllers.
            RemoveFirstResponderFromTextField();
		}

		public void RemoveFirstResponderFromTextField()
        {
            foreach (var controller in numericUpDownControllers)
                controller.EndEditing();
        }
    }
}

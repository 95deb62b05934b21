/*
 * Swaps the control area's content to the panel of the view model's current control mode. Each
 * panel's view controller is built once and cached by its view model. At start the nib's
 * placeholder view conView is the one replaced; after that the panel last shown is replaced.
 * Changes to CurrentControlModeViewModel drive later swaps, and the float button runs
 * FloatWindowCommand.
 */
using System.Collections.Generic;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Mac.Views
{
    // The control area: the panel chosen by the mode icons (property, edit, rhinestone, layer, work area), and the button that floats it.
    [Register("ControlViewController")]
    public class ControlViewController : ViewControllerBase
    {
        /// <summary>
        /// Keyed by view model instance, so returning to a mode reuses the same controller and view
        /// instead of creating new ones.
        /// </summary>
        readonly Dictionary<MvxViewModel, NSViewController> panels = new Dictionary<MvxViewModel, NSViewController>();
        /// <summary>
        /// The view now in the panel slot, which ReplacePlaceHolderView needs as the one to take
        /// out of the hierarchy.
        /// </summary>
        NSView shown;

        public ControlViewController() : base("ControlView", NSBundle.MainBundle)
        {
        }

        public new ControlViewModel ViewModel
        {
            get => (ControlViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        [Outlet]
        NSView conView { get; set; }

        [Outlet]
        NSButton buttonFloatPanel { get; set; }

        protected override void InitializeViews()
        {
            MacTreeKeeper.Instance.Keep(ViewModel.EditAreaViewModelInstance.CanvasViewModel.LayerTreeCollection);
            shown = conView;
            ShowPanel();
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.CurrentControlModeViewModel))
                {
                    ShowPanel();
                }
            };
        }

        // The chosen panel takes the place of the one shown.
        void ShowPanel()
        {
            var viewModel = ViewModel.CurrentControlModeViewModel;
            if (!panels.TryGetValue(viewModel, out var panel))
            {
                panels[viewModel] = panel = ViewUtil.CreateViewController(viewModel);
            }
            ViewUtil.ReplacePlaceHolderView(shown, panel.View);
            // Updated after the swap so the next call replaces this panel's view, not the original
            // placeholder.
            shown = panel.View;
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<ControlViewController, ControlViewModel>();
            set.BindCommand(buttonFloatPanel, nameof(ViewModel.FloatWindowCommand));
            set.Apply();
        }
    }
}

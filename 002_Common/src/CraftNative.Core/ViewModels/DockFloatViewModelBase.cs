/*
 * Keeps one flag saying whether the panel is floating, and every change goes through FloatWindow
 * or DockWindow. Both return early when the flag already has the wanted value. Each then asks the
 * window service to show or close a window for the subclass's FloatedViewModel and runs Changed.
 * Changed tells bindings, the command, event listeners and messenger subscribers about the change,
 * in that order.
 */
using System;
using CraftNative.Core.MvxMessages;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace CraftNative.Core.ViewModels
{
    // A panel of the main window that can float in a window of its own and dock back.
    public abstract class DockFloatViewModelBase : MvxViewModel
    {
        const double FloatWindowHeight = 600;

        readonly IDockFloatWindowService floatWindowService;
        readonly double floatWindowWidth;
        bool isVisible = true;
        PropertyBindableCommand floatWindowCommand;

        protected DockFloatViewModelBase(IDockFloatWindowService floatWindowService, double floatWindowWidth)
        {
            this.floatWindowService = floatWindowService;
            this.floatWindowWidth = floatWindowWidth;
        }

        public event Action OnFloat;

        public event Action OnDock;

        // The panel shows in the main window.
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; RaisePropertyChanged(() => IsVisible); }
        }

        public bool IsFloating { get; private set; }

        // The view model the floating window shows.
        protected abstract MvxViewModel FloatedViewModel { get; }

        public PropertyBindableCommand FloatWindowCommand
        {
            // Created on first use and disabled while floating; Changed re-queries it after every
            // switch.
            get { return floatWindowCommand ?? (floatWindowCommand = new PropertyBindableCommand(FloatWindow, () => !IsFloating)); }
        }

        public void FloatWindow()
        {
            if (IsFloating) return;
            // The flag is set before the service call, so anything the service triggers already
            // sees the new state.
            IsFloating = true;
            floatWindowService.ShowFloatWindow(FloatedViewModel, FloatWindowHeight, floatWindowWidth);
            Changed(OnFloat);
        }

        public void DockWindow()
        {
            if (!IsFloating) return;
            IsFloating = false;
            floatWindowService.CloseFloatWindow(FloatedViewModel);
            Changed(OnDock);
        }

        /// <summary>
        /// Publishes a DockFloatMessage with this view model as sender on every float and dock,
        /// after the matching event has run.
        /// </summary>
        void Changed(Action handler)
        {
            RaisePropertyChanged(() => IsFloating);
            FloatWindowCommand.RaiseCanExecuteChanged();
            handler?.Invoke();
            Mvx.Resolve<IMvxMessenger>().Publish(new DockFloatMessage(this));
        }
    }
}

/*
 * Wraps the view model that a floating control window shows. It gives that window one close
 * command, which publishes a DockFloatMessage carrying this instance on the MvvmCross messenger.
 */
using CraftNative.Core.MvxMessages;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace CraftNative.Core.ViewModels
{
    // The floating window of a control panel; closing it docks the panel (the control area hears the message).
    public class ControlFloatViewModel : MvxViewModel
    {
        PropertyBindableCommand closingWindowCommand;

        public ControlFloatViewModel(MvxViewModel viewModel, IDockFloatWindowService floatWindowService)
        {
            CurrentControlModeViewModel = viewModel;
        }

        public MvxViewModel CurrentControlModeViewModel { get; }

        public PropertyBindableCommand ClosingWindowCommand
        {
            get
            {
                // The command is built on first read and then kept, so every binding shares one
                // instance. The messenger is resolved only when the command runs.
                return closingWindowCommand ?? (closingWindowCommand = new PropertyBindableCommand(() =>
                    Mvx.Resolve<IMvxMessenger>().Publish(new DockFloatMessage(this))));
            }
        }
    }
}

/*
 * A base class for dialogs whose footer buttons all go through one shared command, which is
 * created the first time it is read.
 */
using System.Collections.Generic;
using CraftNative.Core.Services;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core.ViewModels
{
    // A dialog with footer buttons; a button's action closes the dialog when it is done.
    public abstract class BaseDialogViewModel : MvxViewModel
    {
        public abstract List<BaseDialogButton> CommonButtonList { get; }

        PropertyBindableCommand<BaseDialogButton> buttonSelectedCommand;
        public PropertyBindableCommand<BaseDialogButton> ButtonSelectedCommand
        {
            get
            {
                // CanExecute is false for a null or disabled button, so a binding cannot run a
                // missing or greyed-out action.
                return buttonSelectedCommand ?? (buttonSelectedCommand = new PropertyBindableCommand<BaseDialogButton>(
                    button => button.PressedAction(),
                    button => button != null && button.IsEnabled));
            }
        }
    }
}

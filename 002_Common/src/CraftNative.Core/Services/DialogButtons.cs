/*
 * Describes the buttons a dialog footer shows: a title, an action, a style and an enabled flag,
 * all fixed when the button is built.
 */
using System;

namespace CraftNative.Core.Services
{
    // A footer button of a dialog: its title and what pressing it does.
    public class BaseDialogButton
    {
        public enum BaseDialogButtonStyleKind
        {
            Normal,
            Positive,
        }

        /// <summary>
        /// The defaults give a Normal, enabled button.
        /// </summary>
        public BaseDialogButton(string title, Action pressedAction, BaseDialogButtonStyleKind style = BaseDialogButtonStyleKind.Normal, bool isEnabled = true)
        {
            BaseDialogButtonTitle = title;
            PressedAction = pressedAction;
            Style = style;
            IsEnabled = isEnabled;
        }

        public string BaseDialogButtonTitle { get; }

        public Action PressedAction { get; }

        public BaseDialogButtonStyleKind Style { get; }

        public bool IsEnabled { get; }
    }

    public class MessageDialogButton : BaseDialogButton
    {
        /// <summary>
        /// There is no isEnabled parameter, so message dialog buttons are always enabled.
        /// </summary>
        public MessageDialogButton(string title, Action pressedAction, BaseDialogButtonStyleKind style = BaseDialogButtonStyleKind.Normal)
            : base(title, pressedAction, style)
        {
        }
    }
}

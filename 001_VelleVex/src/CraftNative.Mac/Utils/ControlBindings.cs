using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;
using BCL.Core.DisplayObject;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Utils
{
    // Bindings of the panels' buttons and popups to their view models.
    public static class ControlBindings
    {
        // The button runs the view model's command and is enabled while the command can run.
        public static void BindCommand<TView, TViewModel>(this MvxFluentBindingDescriptionSet<TView, TViewModel> set, NSButton button, string command)
            where TView : class, IMvxBindingContextOwner
        {
            set.Bind(button).For("Activated").To(command);
            set.Bind(button).For("Enabled").To(command + ".Executable");
        }

        // The button runs the command with its parameter and is enabled while the command can run with it.
        public static void BindCommand(this NSButton button, ICommand command, object parameter)
        {
            button.Activated += (sender, e) => command.Execute(parameter);
            command.CanExecuteChanged += (sender, e) => button.Enabled = command.CanExecute(parameter);
            button.Enabled = command.CanExecute(parameter);
        }

        // The popup lists the items' names and shows the selected one as the source changes; choosing an item selects it.
        public static void BindList<T>(this NSPopUpButton popup, IList<PropertyDisplayObject<T>> items, INotifyPropertyChanged source,
            Func<PropertyDisplayObject<T>> selected, Action<PropertyDisplayObject<T>> select)
        {
            popup.RemoveAllItems();
            popup.AddItems(items.Select(item => item.DisplayName).ToArray());
            popup.Activated += (sender, e) => select(items[(int)popup.IndexOfSelectedItem]);
            Action show = () => popup.SelectItem(items.Select(item => (object)item.ModelValue).ToList().IndexOf(selected() is { } value ? value.ModelValue : null));
            source.PropertyChanged += (sender, e) => show();
            show();
        }
    }
}

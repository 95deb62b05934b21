// Stand-in for the maker's BCL.Core.Interface: a context menu entry and where a dragged tree item lands.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace BCL.Core.Interface
{
    public interface IContextMenuItemContext
    {
        string DisplayName { get; }
        bool IsSeparator { get; }
        bool IsChecked { get; }
        ICommand Command { get; }
        ObservableCollection<IContextMenuItemContext> Children { get; }
    }

    public enum InsertionPosition
    {
        Top,
        Center,
        Bottom,
        Inner
    }
}

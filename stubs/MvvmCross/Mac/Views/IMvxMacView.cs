// Replacement for MvvmCross 5's IMvxMacView (not served): a Mac view that shows a view model.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Mac.Views
{
    public interface IMvxMacView
    {
        MvxViewModel ViewModel { get; set; }
    }
}

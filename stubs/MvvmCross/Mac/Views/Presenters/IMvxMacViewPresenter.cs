// Replacement for MvvmCross 5's IMvxMacViewPresenter (not served): puts the view of a view model on the screen.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Mac.Views.Presenters
{
    public interface IMvxMacViewPresenter
    {
        void Show(MvxViewModel viewModel);
    }
}

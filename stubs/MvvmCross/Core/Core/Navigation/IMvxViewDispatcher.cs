// Replacement for MvvmCross 5's view dispatcher (not served): the platform shows a view model in its view.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Navigation
{
    public interface IMvxViewDispatcher
    {
        void ShowViewModel(MvxViewModel viewModel);
    }
}

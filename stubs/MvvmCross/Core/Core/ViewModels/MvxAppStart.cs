// Replacement for MvvmCross 5's MvxAppStart<TViewModel> (not served): constructs, starts and shows the first view model.
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : MvxViewModel
    {
        public void Start()
        {
            var viewModel = (TViewModel)Mvx.IocConstruct(typeof(TViewModel));
            viewModel.Start();
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(viewModel);
        }
    }
}

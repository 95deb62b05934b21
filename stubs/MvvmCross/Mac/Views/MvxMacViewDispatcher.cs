// Replacement for MvvmCross 5's Mac view dispatcher (not served): shows view models and runs actions on the main thread.
using System;
using Foundation;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;

namespace MvvmCross.Mac.Views
{
    public class MvxMacViewDispatcher : IMvxViewDispatcher, IMvxMainThreadDispatcher
    {
        readonly NSObject mainThreadObject;
        readonly IMvxMacViewPresenter presenter;

        public MvxMacViewDispatcher(NSObject mainThreadObject, IMvxMacViewPresenter presenter)
        {
            this.mainThreadObject = mainThreadObject;
            this.presenter = presenter;
        }

        // Inline on the main thread; from another thread it waits until the main thread has run it.
        public void RequestMainThreadAction(Action action)
        {
            mainThreadObject.InvokeOnMainThread(action);
        }

        public void ShowViewModel(MvxViewModel viewModel)
        {
            RequestMainThreadAction(() => presenter.Show(viewModel));
        }
    }
}

// Replacement for MvvmCross 5's MvxMacViewPresenter (not served): shows a view model's controller as the content of the main window.
using AppKit;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace MvvmCross.Mac.Views.Presenters
{
    public class MvxMacViewPresenter : IMvxMacViewPresenter
    {
        readonly NSWindow window;

        public MvxMacViewPresenter(NSWindow window)
        {
            this.window = window;
        }

        public virtual void Show(MvxViewModel viewModel)
        {
            var view = Mvx.Resolve<IMvxMacViewCreator>().CreateView(MvxViewModelRequest.GetDefaultRequest(viewModel.GetType()));
            view.ViewModel = viewModel;
            window.ContentViewController = (NSViewController)view;
        }
    }
}

// Replacement for MvvmCross 5's IMvxMacViewCreator (not served): makes the view for a view-model request.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Mac.Views
{
    public interface IMvxMacViewCreator
    {
        IMvxMacView CreateView(MvxViewModelRequest request);
    }
}

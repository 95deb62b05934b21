using CraftNative.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Core
{
    // The program: it starts on the main window's MainViewModel.
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            RegisterAppStart<MainViewModel>();
        }
    }
}

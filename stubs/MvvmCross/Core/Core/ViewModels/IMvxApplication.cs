// Replacement for MvvmCross 5's IMvxApplication (not served): the app object that the setup creates and initializes.
namespace MvvmCross.Core.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }
}

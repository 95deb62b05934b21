// Replacement for MvvmCross 5's IMvxAppStart (not served): shows the app's first view model.
namespace MvvmCross.Core.ViewModels
{
    public interface IMvxAppStart
    {
        /// <summary>
        /// MvvmCross's Start takes an optional hint.
        /// </summary>
        void Start();
    }
}

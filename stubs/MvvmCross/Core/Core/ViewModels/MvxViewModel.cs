// Replacement for MvvmCross 5's MvxViewModel (not served): a view model with its start in the life cycle.
namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxViewModel : MvxNotifyPropertyChanged
    {
        // Called once the view model is constructed, before its view is shown.
        public virtual void Start()
        {
        }
    }
}

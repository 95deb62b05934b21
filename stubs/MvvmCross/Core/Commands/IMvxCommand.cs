// Replacement for MvvmCross 5's IMvxCommand (not served): a command callable without a parameter.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();

        bool CanExecute();

        void RaiseCanExecuteChanged();
    }
}

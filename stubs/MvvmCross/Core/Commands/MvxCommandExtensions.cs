// Replacement for MvvmCross 5's command extensions (not served): runs any ICommand without a parameter.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public static class MvxCommandExtensions
    {
        public static void Execute(this ICommand command)
        {
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}

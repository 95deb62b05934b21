using System;
using System.Linq;

namespace CraftNative.Core.Models
{
    public class ApplicationManager
    {
        static ApplicationManager instance;

        public static ApplicationManager Instance => instance ?? (instance = new ApplicationManager());

        ApplicationManager()
        {
        }

        // Each asks whether its work may be closed (the user may save or cancel); the first false stops the closing.
        public event Func<bool> CanCloseFunction;

        public bool CanClose()
        {
            return CanCloseFunction?.GetInvocationList().Cast<Func<bool>>().All(canClose => canClose()) ?? true;
        }
    }
}

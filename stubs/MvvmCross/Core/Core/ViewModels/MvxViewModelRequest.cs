// Replacement for MvvmCross 5's MvxViewModelRequest (not served): which view model a view is asked for.
using System;

namespace MvvmCross.Core.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        /// <summary>
        /// MvvmCross's request also carries parameter values.
        /// </summary>
        public Type ViewModelType { get; }

        public static MvxViewModelRequest GetDefaultRequest(Type viewModelType)
        {
            return new MvxViewModelRequest(viewModelType);
        }
    }
}

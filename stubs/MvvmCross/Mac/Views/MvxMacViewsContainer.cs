// Replacement for MvvmCross 5's Mac views container (not served): finds and makes the view controller of a view model in the app's assembly.
using System;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Mac.Views
{
    public class MvxMacViewsContainer : IMvxMacViewCreator
    {
        readonly Type[] views;

        public MvxMacViewsContainer(Assembly appAssembly)
        {
            views = appAssembly.GetTypes().Where(t => !t.IsAbstract && typeof(IMvxMacView).IsAssignableFrom(t)).ToArray();
        }

        // The view whose own ViewModel property has that type, else XxxViewController for XxxViewModel; made with its parameterless constructor.
        public IMvxMacView CreateView(MvxViewModelRequest request)
        {
            var viewModelType = request.ViewModelType;
            var conventionName = (viewModelType.Name.EndsWith("ViewModel") ? viewModelType.Name.Substring(0, viewModelType.Name.Length - 9) : viewModelType.Name) + "ViewController";
            var view = views.FirstOrDefault(t => t.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)?.PropertyType == viewModelType)
                ?? views.FirstOrDefault(t => t.Name == conventionName);
            if (view == null)
            {
                throw new InvalidOperationException($"No view controller for {viewModelType.Name}");
            }
            return (IMvxMacView)Activator.CreateInstance(view);
        }
    }
}

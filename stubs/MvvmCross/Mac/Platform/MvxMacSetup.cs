// Replacement for MvvmCross 5's MvxMacSetup (not served): the Mac platform's start-up steps around the app's delegate and main window.
using AppKit;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.Platform;
using MvvmCross.Mac.Binding.Views;
using MvvmCross.Mac.Views;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;

namespace MvvmCross.Mac.Platform
{
    public abstract class MvxMacSetup : MvxSetup
    {
        readonly MvxApplicationDelegate applicationDelegate;
        readonly NSWindow window;

        protected MvxMacSetup(MvxApplicationDelegate applicationDelegate, NSWindow window)
        {
            this.applicationDelegate = applicationDelegate;
            this.window = window;
        }

        protected virtual IMvxMacViewPresenter CreatePresenter()
        {
            return new MvxMacViewPresenter(window);
        }

        protected override void InitializeViewsContainer()
        {
            Mvx.RegisterSingleton<IMvxMacViewCreator>(new MvxMacViewsContainer(GetType().Assembly));
        }

        protected override void InitializeViewDispatcher()
        {
            var dispatcher = new MvxMacViewDispatcher(applicationDelegate, CreatePresenter());
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
        }

        // The controls' values that need their change events to flow back; the rest bind by reflection.
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<NSButton>("State", button => new MvxNSControlValueTargetBinding<NSButton, bool>(
                button, nameof(NSButton.Activated), b => b.State == NSCellStateValue.On, (b, on) => b.State = on ? NSCellStateValue.On : NSCellStateValue.Off));
            registry.RegisterCustomBindingFactory<NSTextField>("StringValue", field => new MvxNSControlValueTargetBinding<NSTextField, string>(
                field, nameof(NSTextField.Changed), f => f.StringValue, (f, text) => f.StringValue = text));
        }
    }
}

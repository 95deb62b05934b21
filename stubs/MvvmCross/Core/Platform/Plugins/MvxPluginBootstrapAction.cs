// Replacement for MvvmCross 5's MvxPluginBootstrapAction (not served): a bootstrap action that loads one plugin.
namespace MvvmCross.Platform.Plugins
{
    public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
    {
        public virtual void Run()
        {
            new TPlugin().EnsureLoaded();
        }
    }
}

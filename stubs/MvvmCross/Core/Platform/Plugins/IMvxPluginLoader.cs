// Replacement for MvvmCross 5's IMvxPluginLoader (not served): a plugin registers its services when loaded.
namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }
}

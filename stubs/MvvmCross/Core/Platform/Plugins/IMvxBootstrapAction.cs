// Replacement for MvvmCross 5's IMvxBootstrapAction (not served): the setup runs each one it finds in the app's assemblies.
namespace MvvmCross.Platform.Plugins
{
    public interface IMvxBootstrapAction
    {
        void Run();
    }
}

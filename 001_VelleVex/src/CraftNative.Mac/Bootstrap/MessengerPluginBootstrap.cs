/*
 * Registers the MvvmCross messenger plugin through its plugin loader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;

namespace CraftNative.Mac.Bootstrap
{
	public class MessengerPluginBootstrap
		: MvxPluginBootstrapAction<PluginLoader>
	{
	}
}

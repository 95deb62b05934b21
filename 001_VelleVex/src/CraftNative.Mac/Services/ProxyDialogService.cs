/*
 * Shows the ProxyDialogController's window modally, so ShowProxyDialog returns only after it
 * closes.
 */
using CraftNative.Core.Services;
using CraftNative.Mac.Views.Windows;

namespace CraftNative.Mac.Services
{
    public class ProxyDialogService : DialogServiceBase, IProxyDialogService
    {
        public void ShowProxyDialog()
        {
            ShowWindow(new ProxyDialogController().Window);
        }
    }
}

/*
 * Edits the proxy setting held by the ProxySettingManager singleton. WindowDidLoad shows the
 * current mode and server. Ok validates a manual server, writes both values into the shared
 * setting, saves it and closes the window.
 */
using System;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.Utils;
using Foundation;

namespace CraftNative.Mac.Views.Windows
{
    // How the program reaches the server: the system's proxy, a proxy server of the user's, or none.
    // OK keeps the choice (a proxy server needs an http address); both buttons close the dialog.
    [Register("ProxyDialogController")]
    public class ProxyDialogController : NSWindowController
    {
        public ProxyDialogController() : base("ProxyDialog")
        {
        }

        [Outlet]
        NSPopUpButton proxyType { get; set; }

        [Outlet]
        NSTextField proxyServer { get; set; }

        [Outlet]
        NSTextField invalidServer { get; set; }

        [Outlet]
        NSButton ok { get; set; }

        [Outlet]
        NSButton cancel { get; set; }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            ok.Title = CraftNative.Resources.Strings.Resources.BUTTON_TITLE_OK;
            cancel.Title = CraftNative.Resources.Strings.Resources.BUTTON_TITLE_CANCEL;
            var setting = ProxySettingManager.Instance.Setting;
            // The popup's item order must match the ProxyMode numbering, because the mode is
            // converted to an index here and back again in Ok.
            proxyType.SelectItem((int)setting.ProxyType);
            proxyServer.StringValue = setting.ProxyServer ?? "";
        }

        [Action("ok:")]
        async void Ok(NSObject sender)
        {
            var type = (ProxyMode)(int)proxyType.IndexOfSelectedItem;
            var server = proxyServer.StringValue.Trim();
            invalidServer.Hidden = type != ProxyMode.PM_MANUAL
                || Uri.TryCreate(server, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            if (!invalidServer.Hidden)
            {
                return;
            }
            // The shared setting is changed before the save, and the window closes only after the
            // save has finished.
            ProxySettingManager.Instance.Setting.ProxyType = type;
            ProxySettingManager.Instance.Setting.ProxyServer = server;
            await ProxySettingManager.Instance.SaveSettingAsync();
            Close();
        }

        [Action("cancel:")]
        void Cancel(NSObject sender)
        {
            Close();
        }
    }
}

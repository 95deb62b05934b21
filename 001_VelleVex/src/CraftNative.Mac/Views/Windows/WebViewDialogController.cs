/*
 * Builds a web view window in code, without a nib, and loads the view model's Url. Requests carry
 * the view model's auth header through the navigation delegate.
 */
using System;
using AppKit;
using CoreGraphics;
using CraftNative.Core.ViewModels;
using Foundation;
using WebKit;

namespace CraftNative.Mac.Views.Windows
{
    // A page of the server in a web view ("webView") signed in with the access code; its button ("closeButton") closes it.
    public class WebViewDialogController : NSWindowController
    {
        /// <summary>
        /// Passing IntPtr.Zero to the base constructor means no window exists until the next line
        /// creates one.
        /// </summary>
        public WebViewDialogController(WebViewDialogViewModel viewModel, string title, Action closing) : base(IntPtr.Zero)
        {
            Window = new NSWindow { Title = title };
            Window.SetFrame(new CGRect(0, 0, 800, 600), false);
            // The web view fills the 800×600 window above the 50-point strip at the bottom that
            // holds the button.
            var webView = new WKWebView(new CGRect(0, 50, 800, 550), null) { Identifier = "webView", NavigationDelegate = new WebViewNavigationDelegate(viewModel.AuthHeader) };
            var close = new NSButton { Frame = new CGRect(690, 10, 90, 30), Title = CraftNative.Resources.Strings.Resources.BUTTON_TITLE_OK, Identifier = "closeButton" };
            close.Activated += (sender, e) =>
            {
                // The closing callback runs before the window closes; it is optional and may be
                // null.
                closing?.Invoke();
                Window.Close();
            };
            Window.ContentView.AddSubview(webView);
            Window.ContentView.AddSubview(close);
            webView.LoadRequest(new NSUrlRequest(new NSUrl(viewModel.Url)));
        }
    }
}

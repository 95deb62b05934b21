// Stand-in for WebKit's WKWebView (macOS host): keeps its URL and asks its navigation delegate; it loads nothing.
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace WebKit
{
    public enum WKNavigationActionPolicy : long
    {
        Cancel = 0,
        Allow = 1,
    }

    public enum WKNavigationResponsePolicy : long
    {
        Cancel = 0,
        Allow = 1,
    }

    public class WKNavigation : NSObject
    {
    }

    public class WKNavigationAction : NSObject
    {
        internal WKNavigationAction(NSUrlRequest request)
        {
            Request = request;
        }

        public NSUrlRequest Request { get; }
    }

    public class WKNavigationResponse : NSObject
    {
        internal WKNavigationResponse(NSUrlResponse response)
        {
            Response = response;
        }

        public NSUrlResponse Response { get; }
    }

    public class WKHttpCookieStore : NSObject
    {
        public void GetAllCookies(Action<NSHttpCookie[]> completionHandler)
        {
            lock (NSHttpCookieStorage.SharedStorage.Cookies)
            {
                // The handler runs at once on the calling thread, inside the lock; WebKit calls it
                // later on the main thread.
                completionHandler(NSHttpCookieStorage.SharedStorage.Cookies.ToArray());
            }
        }
    }

    public class WKWebsiteDataStore : NSObject
    {
        public WKHttpCookieStore HttpCookieStore { get; } = new WKHttpCookieStore();
    }

    public class WKWebViewConfiguration : NSObject
    {
        public WKWebsiteDataStore WebsiteDataStore { get; set; } = new WKWebsiteDataStore();
    }

    public class WKNavigationDelegate : NSObject
    {
        public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) => decisionHandler(WKNavigationActionPolicy.Allow);
        public virtual void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler) => decisionHandler(WKNavigationResponsePolicy.Allow);

        public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
        }

        public virtual void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
        }

        public virtual void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
        }

        public virtual void ContentProcessDidTerminate(WKWebView webView)
        {
        }
    }

    public class WKWebView : NSView
    {
        public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame)
        {
            Configuration = configuration ?? new WKWebViewConfiguration();
        }

        public WKWebView(IntPtr handle) : base(handle)
        {
            Configuration = new WKWebViewConfiguration();
        }

        public WKWebViewConfiguration Configuration { get; }
        public WKNavigationDelegate NavigationDelegate { get; set; }
        bool loading;
        public NSUrl Url { get; private set; }

        // The delegate decides; an allowed request becomes the URL and its navigation finishes with nothing loaded.
        public WKNavigation LoadRequest(NSUrlRequest request)
        {
            var navigation = new WKNavigation();
            var decider = NavigationDelegate ?? new WKNavigationDelegate();
            loading = true;
            decider.DecidePolicy(this, new WKNavigationAction(request), policy =>
            {
                if (policy == WKNavigationActionPolicy.Allow && loading)
                {
                    Url = request.Url;
                    loading = false;
                    decider.DidFinishNavigation(this, navigation);
                }
            });
            // A decision handler called after LoadRequest returns is ignored, and the response
            // policy is never asked. WebKit accepts a later decision and asks the delegate about
            // the response before finishing.
            loading = false;
            return navigation;
        }

        public WKNavigation Reload() => Url == null ? null : LoadRequest(new NSUrlRequest(Url));
        public void StopLoading() => loading = false;
    }
}

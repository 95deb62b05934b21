/*
 * Navigation delegate for a WKWebView that adds a fixed authentication header to main-document
 * requests, saves PDF responses to a file, and reports load failures as error dialogs. When a
 * main-frame request lacks the header, the action policy method reloads it with the header added,
 * so the new navigation passes the header check on its second pass. The response policy method
 * cancels PDF loads, copies the web view's cookies into shared cookie storage, and writes the
 * response body to a file chosen through PDFManager. If the web content process ends, the page is
 * reloaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using CraftNative.Resources.Strings;
using Foundation;
using WebKit;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;
    public class WebViewNavigationDelegate : WKNavigationDelegate
    {
        /// <summary>
        /// Held as "Name: value". For "Authorization: Bearer x" the name is "Authorization" and the
        /// value is "Bearer x", which is the text after the last colon, trimmed.
        /// </summary>
        public string AuthHeaderKeyAndValue;

        public WebViewNavigationDelegate (string authHeader)
        {
            AuthHeaderKeyAndValue = authHeader;
        }

        public override void DecidePolicy (WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            NSDictionary headers = navigationAction.Request.Headers;
            string authHeaderName = AuthHeaderKeyAndValue.Split (':').First ();
            string authHeaderValue = AuthHeaderKeyAndValue.Split (':').Last ().Trim ();

            // Do nothing if the auth header already exists
            if (headers [authHeaderName] != null) {
                decisionHandler (WKNavigationActionPolicy.Allow);
                return;
            }

            // Add auth info to the header and reload url
            NSMutableUrlRequest mutableRequest = (NSMutableUrlRequest)navigationAction.Request.MutableCopy ();
            NSMutableDictionary mutableHeaders = new NSMutableDictionary (headers, true);
            mutableHeaders.SetValueForKey (new NSString (authHeaderValue), new NSString (authHeaderName));
            mutableRequest.Headers = mutableHeaders;

            // Only a main-document navigation is restarted with the new request; a subframe
            // request goes on without the header. The restarted request already carries the
            // header, so the check above allows it.
            string requestUrl = mutableRequest.Url.AbsoluteString;
            string mainDocUrl = mutableRequest.MainDocumentURL.AbsoluteString;
            if (requestUrl.Equals (mainDocUrl)) {
                webView.LoadRequest (mutableRequest);
            }

            // The original navigation is still allowed, whether or not a reload was started.
            decisionHandler (WKNavigationActionPolicy.Allow);
        }

        public override void DecidePolicy (WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {
            var httpResponse = navigationResponse.Response as NSHttpUrlResponse;

            if (navigationResponse.Response.MimeType.Contains ("application/pdf")) {

                // Stop loading
                webView.StopLoading ();
                decisionHandler (WKNavigationResponsePolicy.Cancel);

                // Get file name
                string fileName = System.IO.Path.GetFileNameWithoutExtension(httpResponse.SuggestedFilename);

                // Save the cookie
                webView.Configuration.WebsiteDataStore.HttpCookieStore.GetAllCookies ((cookies) => {
                    foreach (NSHttpCookie c in cookies) {
                        NSHttpCookieStorage.SharedStorage.SetCookie (c);
                    }
                });

                // Save and show pdf
                var indicator = CDI.Resolve<IIndicatorDialogService> ();
                // The body is read on a background task while the save dialog is shown. The save
                // callback waits for that task, and it returns false when no data was read.
                NSData pdfData = null;
                var download = Task.Run (() => {
                    pdfData = httpResponse.BodyData;
                });
                indicator.Show (Resources.LABEL_DOWNLOADING);
                PDFManager.Instance.SelectAndSaveFile (fileName, (filePath) => {
                    download.Wait ();
                    return (ReturnValue)(pdfData?.Save (filePath, true) ?? false);
                });
            } else {
                decisionHandler (WKNavigationResponsePolicy.Allow);
            }
        }

        public override void DidFailNavigation (WKWebView webView, WKNavigation navigation, NSError error)
        {
            ShowError (error);
        }

        public override void DidFailProvisionalNavigation (WKWebView webView, WKNavigation navigation, NSError error)
        {
            ShowError (error);
        }

        void ShowError (NSError error)
        {
            // Errors in the WebKit domain with code 102 show no dialog.
            if (error.Domain == "WebKitErrorDomain" && error.Code == 102) {
                return;
            }

            // The code is cast to NSUrlError without checking its domain. Cancelled requests show
            // nothing, and any code not listed shows the unknown error.
            NSUrlError urlError = (NSUrlError)(int)error.Code;
            switch (urlError) {
                // The Internet connection appears to be offline.
                case NSUrlError.NotConnectedToInternet:
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.NO_INTERNET);
                    break;

                // The request timed out.
                case NSUrlError.TimedOut:
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.TIMEOUT);
                    break;

                // The request was cancelled.
                case NSUrlError.Cancelled:
                    break;

                default:
                    CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.UNKNOWN);
                    break;
            }
        }

        // Fix "Web content process crashed"
        // https://forums.developer.apple.com/thread/24004
        public override void ContentProcessDidTerminate (WKWebView webView)
        {
            // Reloads the current page once the web content process has ended.
            webView.Reload ();
        }
    }
}

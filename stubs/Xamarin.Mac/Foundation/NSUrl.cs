// Stand-in for Foundation's URL loading types (macOS host): NSUrl, requests and responses, cookies and NSError; nothing goes on the network.
using System;
using System.Collections.Generic;

namespace Foundation
{
    public class NSUrl : NSObject
    {
        public NSUrl(string urlString)
        {
            AbsoluteString = urlString;
        }

        public string AbsoluteString { get; }
        public string Path => Uri.TryCreate(AbsoluteString, UriKind.Absolute, out var uri) ? (uri.IsFile ? uri.LocalPath : uri.AbsolutePath) : AbsoluteString;
        public static NSUrl FromFilename(string url) => new NSUrl(new Uri(System.IO.Path.GetFullPath(url)).AbsoluteUri);
        public override string ToString() => AbsoluteString;
    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest(NSUrl url)
        {
            Url = url;
            MainDocumentURL = url;
        }

        public NSUrl Url { get; set; }
        public NSUrl MainDocumentURL { get; set; }
        public NSDictionary Headers { get; set; } = new NSDictionary();
        public NSObject MutableCopy() => new NSMutableUrlRequest(Url) { MainDocumentURL = MainDocumentURL, Headers = new NSMutableDictionary(Headers, false) };
    }

    public class NSMutableUrlRequest : NSUrlRequest
    {
        public NSMutableUrlRequest(NSUrl url) : base(url)
        {
        }
    }

    public class NSUrlResponse : NSObject
    {
        public NSUrlResponse(NSUrl url, string mimeType)
        {
            Url = url;
            MimeType = mimeType;
        }

        public NSUrl Url { get; }
        public string MimeType { get; }
        public string SuggestedFilename => System.IO.Path.GetFileName(Url.Path);
    }

    public class NSHttpUrlResponse : NSUrlResponse
    {
        public NSHttpUrlResponse(NSUrl url, string mimeType, NSData bodyData) : base(url, mimeType)
        {
            BodyData = bodyData;
        }

        public NSData BodyData { get; }
    }

    public class NSHttpCookie : NSObject
    {
        public NSHttpCookie(string name, string value, string path, string domain)
        {
            (Name, Value, Path, Domain) = (name, value, path, domain);
        }

        public string Name { get; }
        public string Value { get; }
        public string Path { get; }
        public string Domain { get; }
    }

    public class NSHttpCookieStorage : NSObject
    {
        internal readonly List<NSHttpCookie> Cookies = new List<NSHttpCookie>();
        public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();

        public void SetCookie(NSHttpCookie cookie)
        {
            lock (Cookies)
            {
                Cookies.RemoveAll(c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
                Cookies.Add(cookie);
            }
        }
    }

    public class NSError : NSObject
    {
        public NSError(NSString domain, nint code)
        {
            Domain = domain;
            Code = code;
        }

        public string Domain { get; }
        public nint Code { get; }
    }

    public enum NSUrlError
    {
        Cancelled = -999,
        TimedOut = -1001,
        NotConnectedToInternet = -1009,
    }
}

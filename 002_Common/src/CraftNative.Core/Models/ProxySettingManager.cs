/*
 * Builds the HTTP clients for server requests from the proxy setting that SettingManager loads
 * from ProxySetting.xml. The singleton is created on first use, which is also when the file is
 * read.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using CraftNative.Core.Utils;

namespace CraftNative.Core.Models
{
    // How the program reaches the server; every request to it goes through CreateHttpClient.
    public class ProxySettingManager : SettingManager<ProxySettingManager.ProxySetting>
    {
        [DataContract]
        public class ProxySetting
        {
            [DataMember]
            public ProxyMode ProxyType { get; set; } = ProxyMode.PM_AUTO;

            // The proxy's address for PM_MANUAL, e.g. http://proxy.example.com:8080/.
            [DataMember]
            public string ProxyServer { get; set; } = "";
        }

        static ProxySettingManager instance;

        public static ProxySettingManager Instance => instance ?? (instance = new ProxySettingManager());

        ProxySettingManager() : base("ProxySetting.xml")
        {
        }

        /// <summary>
        /// Each call makes a new handler and client, so a changed setting takes effect on the next
        /// call, and disposing the client is left to the caller. PM_AUTO keeps the handler's
        /// defaults, which use the system proxy.
        /// </summary>
        public HttpClient CreateHttpClient()
        {
            var handler = new HttpClientHandler();
            if (Setting.ProxyType == ProxyMode.Unauthenticated)
            {
                handler.UseProxy = false;
            }
            else if (Setting.ProxyType == ProxyMode.PM_MANUAL)
            {
                // The second argument makes local addresses bypass the proxy.
                handler.Proxy = new WebProxy(Setting.ProxyServer, true);
            }
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        }
    }
}

/*
 * Creates WebClient and HttpWebRequest objects whose proxy follows ITM_INSTALL.Proxy.Mode: none, a
 * custom address, or the system default.
 */
using System.Net;

namespace testinstall.Usefull
{
    /// <summary>
    /// Web clients with the proxy chosen in ITM_INSTALL.Proxy.
    /// </summary>
    public static class HttpHelper
    {
        public static WebClient DefaultWebClient()
        {
            return new WebClient { Proxy = Proxy() };
        }

        public static HttpWebRequest GetDefaultClient(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = Proxy();
            return request;
        }

        private static IWebProxy Proxy()
        {
            // Any mode other than NoProxy and Custom falls back to WebRequest.DefaultWebProxy.
            switch (ITM_INSTALL.Proxy.Mode)
            {
                case ProxyMode.NoProxy:
                    return null;
                case ProxyMode.Custom:
                    return new WebProxy(ITM_INSTALL.Proxy.Address);
                default:
                    return WebRequest.DefaultWebProxy;
            }
        }
    }
}

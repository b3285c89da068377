/*
 * Sets the process-wide default proxy for WebRequest to the system proxy settings. If reading them
 * throws a NullReferenceException or FormatException, the error is logged and an empty WebProxy is
 * installed instead.
 */
using System;
using System.Net;
using Telvonex.Core.Logging;

namespace Client.Common
{
    public static class ConfigureProxy
    {
        public static void Configure()
        {
            WebRequest.DefaultWebProxy = FetchIeProxy();
        }

        private static IWebProxy FetchIeProxy()
        {
            try
            {
                return WebRequest.GetSystemWebProxy();
            }
            catch (NullReferenceException e)
            {
                Log.Error("Getting Proxy.IEProxy failed, returing disabled proxy. Error {0}", e);
            }
            catch (FormatException e)
            {
                // Thrown when automatic proxy detection is enabled and an error
                // occurs during WPAD configuration discovery.
                Log.Error("Getting Proxy.IEProxy failed, returing disabled proxy. Error {0}", e);
            }

            // A WebProxy with no address, so requests bypass it and go direct.
            return new System.Net.WebProxy();
        }
    }
}

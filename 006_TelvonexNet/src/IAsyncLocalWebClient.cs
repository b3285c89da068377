/*
 * Declares a download of a URI's content as a string over the given local endpoint.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Telvonex.Net.NetworkInterfaceLocator;

namespace Telvonex.Net
{
    internal interface IAsyncLocalWebClient
    {
        Task<string> DownloadStringTaskAsync(Uri address, IPEndPoint localEndpoint);
    }
}

namespace Client.Application.Hyperlink.Private
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using Telvonex.Core.Logging;

    /// <summary>
    /// What callers use of <see cref="OpenWebBrowserService"/>.
    /// </summary>
    internal interface IOpenWebBrowserService
    {
        void OpenBrowser(string address);
    }
}

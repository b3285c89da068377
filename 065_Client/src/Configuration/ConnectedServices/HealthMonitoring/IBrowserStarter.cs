using System;
using System.Diagnostics.CodeAnalysis;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
    /// <summary>
    /// Interface used for starting a browser
    /// </summary>
    public interface IBrowserStarter
    {
        /// <summary>
        /// This is not something we would normally allow, but for specialized activity launching registry items
        /// while working with the connected service, this is allowed as a workaround
        /// </summary>
        /// <param name="address">Address for the browser to open</param>
        /// <returns>True if it could start a browser, false if it failed</returns>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#")]
        bool TryStarBrowser(Uri address);
    }
}

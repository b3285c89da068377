using System;
using System.Diagnostics.CodeAnalysis;

namespace Client.Common.WebProxy
{
    /// <summary>
    /// Provides a interface to a web page that can be shown on the client and also retrieving the data
    /// </summary>
    public interface IWebBrowserEndpoint
    {
        /// <summary>
        /// Gets the id
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the address of the web endpoint
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        string Address { get; }

        /// <summary>
        /// Opens/activates this endpoint
        /// </summary>
        /// <returns>True if successful</returns>
        bool Open();

        /// <summary>
        /// Closes/deactives this endpoint
        /// </summary>
        void Close();
    }
}

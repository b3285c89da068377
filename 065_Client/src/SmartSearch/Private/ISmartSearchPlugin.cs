using Telvonex.Core.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.SmartSearch.Private
{
    /// <summary>
    /// One search source; overall progress combines Progress values by ProgressWeight.
    /// </summary>
    internal interface ISmartSearchPlugin
    {
        /// <summary>
        /// Raised on progress changes and for each result found.
        /// </summary>
        event EventHandler ProgressChanged;
        event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;

        /// <summary>
        /// Gets the search progress
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// Gets the relative weight of this search when it comes to progress
        /// </summary>
        double ProgressWeight { get;}

        /// <summary>
        /// Flag to indicate whether the plugin is active or not.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Starts the search.
        /// </summary>
        Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct);
    }
}

/*
 * Declares a smart search plugin with a progress value, a progress weight and an active flag. It
 * raises progress and result events and runs a cancellable search.
 */
using Telvonex.Core.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recordings.SmartSearch.Private
{
    internal interface ISmartSearchPlugin
    {
        event EventHandler ProgressChanged;
        event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;
        
        double Progress { get; }
        
        double ProgressWeight { get; }
        
        bool IsActive { get; } 

        Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct);
    }
}

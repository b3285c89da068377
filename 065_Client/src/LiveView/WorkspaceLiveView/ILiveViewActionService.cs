/*
 * Executes one live view action received as a transfer object.
 */
using System.Diagnostics.CodeAnalysis;
using WindowsClientApi;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.LiveView.WorkspaceLiveView
{
    public interface ILiveViewActionService
    {
        void Execute(LiveViewActionDto liveViewAction);
    }
}

/*
 * Command that opens a device web page in a tab. It needs a parameter implementing IWebSupport and
 * forwards that parameter's server, display name, device id, model and API mode to the tab
 * service.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Client.Tabs;

namespace Client.Application.Hyperlink.Commands;

public class WebHyperlinkCommand : ICommand
{
    private readonly IOpenTabService openTabService;

    public WebHyperlinkCommand(IOpenTabService openTabService)
    {
        this.openTabService = openTabService;
    }

    /// <summary>
    /// Both accessors are empty, so subscribers are never stored and the event is never raised.
    /// </summary>
    public event EventHandler CanExecuteChanged
    { 
        add { } // Fixes warning
        remove { } // Fixes warning
    }

    public void Execute(object parameter)
    {
        // Any other parameter type is ignored without logging.
        if (parameter is not IWebSupport webSupport)
            return;

        try
        {
            openTabService.OpenDeviceWebPage(
                webSupport.ServerId,
                webSupport.WebDisplayName,
                webSupport.WebDeviceId,
                webSupport.ModelName,
                webSupport.ApiMode,
                discoveryId: null);

        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Non-fatal failures from opening the tab are logged and swallowed, so the caller sees
            // no exception.
            Log.Warn($"Failed to execute web proxy page: {e}");
        }
    }
    
    public bool CanExecute(object parameter)
    {
        if (parameter is not IWebSupport tabModel)
            return false;

        // Requires a non-empty server id and a device id; a null WebDeviceId keeps the command
        // disabled.
        return tabModel.ServerId != Telvonex.ClientCommunication.Servers.ServerId.Empty && tabModel.WebDeviceId != null;
    }
}

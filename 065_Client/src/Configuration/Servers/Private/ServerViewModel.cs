/*
 * Wraps one cached server for display, reading its id, name, primary role, address and status live
 * from the cache on every property get. Status and address change events from the cache are
 * handled on the UI thread, where every bound property is re-raised at once. The same displayed
 * values are handed to the text filter through GetFilterableObjects.
 */
#region Using Directives

using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Servers.SystemServer;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Servers.Private.Themes;
using WindowsClientApi.Common.ServerManagement.Dtos;

#endregion

namespace Client.Configuration.Servers.Private
{
  internal class ServerViewModel : ViewModelBase, IFilterable
  {
    private readonly ICachedServer cachedServer;
    private readonly IDispatcherService dispatcherService;

    public ServerViewModel(ICachedServer cachedServer, IDispatcherService dispatcherService)
    {
      // Both events share one handler because any change simply refreshes every property.
      cachedServer.ServerStatusChanged += OnCachedServerChanged;
      cachedServer.ServerUriChanged += OnCachedServerChanged;

      this.cachedServer = cachedServer;
      this.dispatcherService = dispatcherService;
    }

    public ServerId Id
    {
      get { return cachedServer.ServerId; }
    }

    public string Name
    {
      get { return cachedServer.Name; }
    }

    public bool IsPrimaryServer
    {
      // Primary means the cached role list contains PrimaryServer.
      get { return cachedServer.ServerRoles.Contains(ServerRoleDto.PrimaryServer); }
    }

    public string IsPrimaryServerText
    {
      // A localized Yes or No is used, so the filter matches the text the user actually sees.
      get { return IsPrimaryServer ? Properties.Resources.Yes : Properties.Resources.No; }
    }

    public Uri Uri
    {
      get { return cachedServer.Uri; }
    }

    public string StatusText
    {
      get
      {
        string status;
        // Each known status maps to a resource string. An unrecognised value throws through
        // Asserter instead of showing empty text.
        switch (cachedServer.ServerStatusDto)
        {
          case ServerStatusDto.Ok:
            status = Properties.Resources.OK;
            break;
          case ServerStatusDto.NoContact:
            status = Properties.Resources.ServerStatus_NoContact;
            break;
          case ServerStatusDto.AccessDenied:
            status = Properties.Resources.ServerStatus_AccessDenied;
            break;
          case ServerStatusDto.SecurityVerificationFailed:
            status = Properties.Resources.ServerStatus_SecurityVerificationFailed;
            break;
          case ServerStatusDto.NoServerResponse:
            status = Properties.Resources.ServerStatus_NoServerResponse;
            break;
          case ServerStatusDto.CommunicationError:
            status = Properties.Resources.ServerStatus_CommunicationError;
            break;
          case ServerStatusDto.ResolveHostNameFailure:
            status = Properties.Resources.ServerStatus_ResolveHostNameFailure;
            break;
          case ServerStatusDto.ProtocolVersionError:
            status = Properties.Resources.ServerStatus_ProtocolVersionError;
            break;
          case ServerStatusDto.ServerTooBusy:
            status = Properties.Resources.ServerStatus_ServerTooBusy;
            break;
          case ServerStatusDto.ServerIdMismatchError:
            status = Properties.Resources.ServerStatus_ServerIdMismatchError;
            break;
          case ServerStatusDto.Disconnected:
            status = Properties.Resources.ServerStatus_Disconnected;
            break;
          default:
            throw Asserter.FailException("Unknown status: {0}", cachedServer.ServerStatusDto);
        }

        // Every status other than Ok gets the reconnecting suffix. For example, NoContact shows
        // its text followed by the reconnecting text in parentheses.
        if (cachedServer.ServerStatusDto != ServerStatusDto.Ok)
        {
          status += " (" + Properties.Resources.Status_Reconnecting + ")";
        }
        return status;
      }
    }

    public bool HasError
    {
      // This is true for any status other than Ok. ServersControlViewModel splits its list into
      // working and failing views on this value.
      get { return cachedServer.ServerStatusDto != ServerStatusDto.Ok; }
    }

    /// <summary>
    /// Reading StatusText here throws for an unknown status, just as the getter does.
    /// </summary>
    public object[] GetFilterableObjects()
    {
      return new object[]
      {
        Name,
        IsPrimaryServerText,
        Uri,
        StatusText
      };
    }

    private void OnCachedServerChanged(object sender, EventArgs e)
    {
      // Property notifications are raised through the dispatcher on the UI thread rather than on
      // the thread that raised the cache event.
      dispatcherService.DispatchOnUIThread(NotifyAllPropertiesChanged);
    }
  }
}

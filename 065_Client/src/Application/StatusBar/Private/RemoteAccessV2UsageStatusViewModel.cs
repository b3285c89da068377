/*
 * Status bar view model that shows how much remote access data the current organization has left.
 * While loaded it listens for data usage updates and for servers being added or removed. OnLoaded
 * also requests fresh usage when signed in, and OnUnloaded detaches the same three handlers. Each
 * usage update becomes StatusText, which stays empty unless some connected server is a remote
 * access server and usage data is present. ShowStatusCommand opens the usage dialog with a new
 * view model from the provider.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Application.RemoteAccessV2;
using Client.Common.RemoteAccessV2;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Client.Common.SecureRemoteAccessV2;
using Client.Common.SecureRemoteAccessV2.SignIn.Private;

namespace Client.Application.StatusBar.Private;

public class RemoteAccessV2UsageStatusViewModel : ViewModelBase, IRemoteAccessV2UsageStatusViewModel
{
  /// <summary>
  /// Number of decimals kept when the remaining amount is rounded for display.
  /// </summary>
  private const int DigitPrecision = 1;
  /// <summary>
  /// Divisor that turns megabytes into gigabytes in 1024-based units.
  /// </summary>
  private const double ByteStepSize = 1024;

  private readonly ISecureRemoteAccessV2DataUsageService _remoteAccessV2DataUsageService;
  private readonly ISolmeBexSignInService _solmeBexSignInService;
  private readonly IViewService _viewService;
  private readonly IServerInformationService _serverInformationService;
  private readonly Func<RemoteAccessV2UsageViewModel> _remoteAccessV2UsageViewModelProvider;

  public RemoteAccessV2UsageStatusViewModel(ISecureRemoteAccessV2DataUsageService remoteAccessV2DataUsageService,
                                            ISolmeBexSignInService solmeBexSignInService,
                                            IViewService viewService,
                                            IServerInformationService serverInformationService,
                                            Func<RemoteAccessV2UsageViewModel> remoteAccessV2UsageViewModelProvider)
  {
    _remoteAccessV2DataUsageService = remoteAccessV2DataUsageService;
    _solmeBexSignInService = solmeBexSignInService;
    _viewService = viewService;
    _serverInformationService = serverInformationService;
    _remoteAccessV2UsageViewModelProvider = remoteAccessV2UsageViewModelProvider;

    ShowStatusCommand = new RelayCommand(ShowStatus);
  }

  public ICommand ShowStatusCommand { get; }
  public string StatusText
  {
    get => Get<string>();
    set => Set(value);
  }

  public override void OnLoaded()
  {
    _remoteAccessV2DataUsageService.DataUsageUpdated += OnDataUsageUpdated;

    if (_solmeBexSignInService.IsSignedIn)
    {
      // The returned task is not awaited and its faults go through CrashOnFaulted; the update
      // handler is attached just above, so a DataUsageUpdated raised by this request reaches
      // OnDataUsageUpdated.
      _remoteAccessV2DataUsageService.GetDataUsageInformationForCurrentOrgAsync().CrashOnFaulted();
    }

    _serverInformationService.ServerAdded += OnServerAdded;
    _serverInformationService.ServerRemoved += OnServerRemoved;
  }

  public override void OnUnloaded()
  {
    _remoteAccessV2DataUsageService.DataUsageUpdated -= OnDataUsageUpdated;
    _serverInformationService.ServerAdded -= OnServerAdded;
    _serverInformationService.ServerRemoved -= OnServerRemoved;
  }

  private void OnDataUsageUpdated(object _, DataUsageUpdatedEventArgs e)
  {
    SetRemoteAccessV2UsageStatusText(e.SecureRemoteAccessV2DataUsage);
  }

  private void OnServerAdded(object _, ServersChangedEventArgs e)
  {
    // A new server triggers a usage refresh only while signed in and only if at least one remote
    // access server is present.
    if (_solmeBexSignInService.IsSignedIn && _serverInformationService.HasAnyRemoteAccessV2Servers)
    {
      _remoteAccessV2DataUsageService.GetDataUsageInformationForCurrentOrgAsync().CrashOnFaulted();
    }
  }

  private void OnServerRemoved(object _, ServersChangedEventArgs e)
  {
    // The text is cleared once no remote access server is left; otherwise it stays until the next
    // usage update.
    if (!_serverInformationService.HasAnyRemoteAccessV2Servers)
    {
      StatusText = string.Empty;
    }
  }

  private void SetRemoteAccessV2UsageStatusText(SecureRemoteAccessV2DataUsage remoteAccessV2Usage)
  {
    // Without a remote access server among the connected ones, no usage is shown, even when data
    // arrives.
    var isAnyConnectedServerRemoteAccessV2 = _serverInformationService.GetAllServerInformation().Any(serverInfo => serverInfo.IsRemoteAccessV2Server);

    if (!isAnyConnectedServerRemoteAccessV2)
    {
      StatusText = string.Empty;
      return;
    }

    if (remoteAccessV2Usage == null)
    {
      StatusText = string.Empty;
      return;
    }

    // Remaining, not used, amount: a limit of 10240 MB and usage of 2560 MB give (10240 - 2560) /
    // 1024 = 7.5; usage above the limit gives a negative value.
    var usageInGB = (remoteAccessV2Usage.LimitInMegaBytes - remoteAccessV2Usage.UsageInMegaBytes) / ByteStepSize;

    if (remoteAccessV2Usage.HasAccessToOrganization)
    {
      // The invariant culture keeps the decimal separator a dot whatever the UI language; 7.46 is
      // rounded to 7.5 before formatting.
      StatusText = string.Format(CultureInfo.InvariantCulture, Resources.RemoteAccessV2_UsageTabItem_StatusText, Math.Round(usageInGB, DigitPrecision));
    }
    else
    {
      // Without access to the organization, no amount is shown, only the no-access text.
      StatusText = Resources.RemoteAccessV2_UsageTabItem_NoAccessToOrg;
    }
  }

  private void ShowStatus()
  {
    // Each call creates a new dialog view model from the provider and passes it together with this
    // view model.
    _viewService.ShowDialog<RemoteAccessV2UsageDialog>(this, _remoteAccessV2UsageViewModelProvider());
  }
}

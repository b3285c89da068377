/*
 * Status bar view model that keeps the latest license status for each server and turns them into
 * one flag and one text. Subscription and RemovedSubscription change a dictionary keyed by server
 * id under a lock, then UpdateLicenseInformation copies the values and runs the evaluation through
 * the dispatcher service. The evaluation takes the first case that applies: registration needed,
 * some server not fully licensed, or all fully licensed. LicenseCommand opens the license
 * management configuration page.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Properties;
using Client.Common.LicenseHandling;
using Client.Configuration.Tab;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Client.Application.StatusBar.Private;

[SingleInstance]
public class LicenseStatusViewModel : ViewModelBase, ILicenseStatusViewModel, ILicenseStatusSubscriber
{
  private readonly IConfigurationPageService _configurationPageService;
  private readonly ITrialCalculator _trialCalculator;
  private readonly IDispatcherService _dispatcherService;
  private readonly IDictionary<ServerId, LicenseStatus> _licenseStatuses;

  public LicenseStatusViewModel(IConfigurationPageService configurationPageService, ITrialCalculator trialCalculator, IDispatcherService dispatcherService)
  {
    _configurationPageService = configurationPageService;
    _trialCalculator = trialCalculator;
    _dispatcherService = dispatcherService;
    LicenseCommand = new RelayCommand(OpenLicenseDialog);
    _licenseStatuses = new Dictionary<ServerId, LicenseStatus>();
  }

  public ICommand LicenseCommand { get; }

  public bool LicenseOrRegistrationNeed
  {
    get => Get<bool>();
    set => Set(value);
  }

  public string LicenseText
  {
    get => Get<string>();
    set => Set(value);
  }

  public void Subscription(LicenseStatus licenseStatus, bool showSplash = false)
  {
    Log.Debug("Subscription result received.");

    lock (_licenseStatuses)
    {
      // A status already held for the server is replaced, so each server only adds its newest
      // status.
      if (_licenseStatuses.ContainsKey(licenseStatus.ServerId))
      {
        _licenseStatuses[licenseStatus.ServerId] = licenseStatus;
      }
      else
      {
        _licenseStatuses.Add(licenseStatus.ServerId, licenseStatus);
      }
    }

    UpdateLicenseInformation();
  }

  public void RemovedSubscription(ServerId serverId)
  {
    // The flag is cleared first; if servers remain, the evaluation sets it again, and if none
    // remain it stays false while LicenseText keeps its last value.
    LicenseOrRegistrationNeed = false;

    lock (_licenseStatuses)
    {
      _licenseStatuses.Remove(serverId);
    }

    UpdateLicenseInformation();
  }

  private void UpdateLicenseInformation()
  {
    var licenses = new List<LicenseStatus>();

    lock (_licenseStatuses)
    {
      // Copying the values under the lock gives the UI callback its own list, which later
      // subscription changes cannot alter during evaluation.
      licenses.AddRange(_licenseStatuses.Values);
    }

    // With no statuses nothing is dispatched and the shown values stay as they are.
    if (!licenses.Any())
    {
      return;
    }

    _dispatcherService.BeginDispatchOnUIThread(() =>
    {
      if (IsRegistrationNeeded(licenses))
      {
        ShowRegistrationNeeded(licenses);
      }
      else if (licenses.Any(l => !l.IsFullyLicensed))
      {
        ShowLicensesNeeded(licenses);
      }
      else
      {
        ShowFullyLicensed();
      }
    });
  }

  private bool IsRegistrationNeeded(IReadOnlyCollection<LicenseStatus> licenses)
  {
    // Registration counts only for upgraded or NVR servers in SolmeBexRequired mode that are not
    // fully licensed.
    return licenses.Any(licenseStatus =>
    {
      if (licenseStatus.IsUpgraded || licenseStatus.IsNvr)
      {
        if (licenseStatus.LicenseMode == LicenseMode.SolmeBexRequired)
        {
          return !licenseStatus.IsFullyLicensed;
        }
      }
      return false;
    });
  }

  private void ShowRegistrationNeeded(IReadOnlyCollection<LicenseStatus> licenses)
  {
    LicenseOrRegistrationNeed = true;

    // If any server has an expired trial device, the register text is shown without a day count.
    if (licenses.Any(l => l.ExpiredTrialDevices.Any()))
    {
      LicenseText = Resources.LicenseStatusViewModel_LicenseStatusViewModel_RegisterSystem;
    }
    else
    {
      var allDevices = new List<TrialDevice>();

      // Joins the TrialDevices of every server into one list, for example 2 and 3 devices give 5,
      // which the trial calculator turns into a day count.
      allDevices = licenses.Aggregate(allDevices, (current, licenseStatus) => current.Concat(licenseStatus.TrialDevices).ToList());

      var daysLeft = _trialCalculator.TrialDaysLeft(allDevices);

      // Exactly one day uses the register-today text; any other count, zero included, is formatted
      // into the registration-needed text.
      LicenseText = daysLeft == 1 ? Resources.LicenseStatusViewModel_RegisterToday : Resources.LicenseStatusViewModel_RegistrationNeeded.FormatUI(daysLeft);
    }
  }

  private void ShowLicensesNeeded(IReadOnlyCollection<LicenseStatus> licenses)
  {
    LicenseOrRegistrationNeed = true;
    // Sums LicenseNeed over all servers, for example 1 and 2 give 3 and the several-licenses text;
    // a total of exactly 1 picks the single-license text.
    var deviceCount = licenses.Aggregate(0, (current, licenseStatus) => current + licenseStatus.LicenseNeed);
    LicenseText = deviceCount == 1 ? Resources.LicenseStatusViewModel_One_LicenseNeeded : Resources.LicenseSplashViewModel__Several_LicenseNeed.FormatUI(deviceCount);
  }

  private void ShowFullyLicensed()
  {
    LicenseText = string.Empty;
    LicenseOrRegistrationNeed = false;
  }

  private void OpenLicenseDialog()
  {
    Log.Info("ControlEvent - Manage licenses clicked, opening license dialog.");

    _configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement);
  }
}

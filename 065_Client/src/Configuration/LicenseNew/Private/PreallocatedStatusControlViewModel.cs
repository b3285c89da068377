/*
 * Shows used and total counts of preallocated Core and Universal licenses for the selected server.
 * A fetch runs on load, on a change of server, and on each PreallocatedLicenseInformationUpdated
 * message for that server. Each fetch takes its token from LicenseManagementHelper.ResetCtsToken,
 * and OnUnloaded hands the same source to CancelAndDisposeCts. A result overwrites four counters
 * and two texts, then one notification for all properties refreshes the texts and the derived
 * flags.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Dtos;
using WindowsClientApi.Common.LicensingNew.Events;
using WindowsClientApi.Common.ServerManagement;
using Client.Properties;

namespace Client.Configuration.LicenseNew.Private;

public class PreallocatedStatusControlViewModel : ViewModelBase
{
    /// <summary>
    /// Passed with syncStatusCts to every helper call, so load, fetch and unload all work on the
    /// token source under the same lock.
    /// </summary>
    private readonly object cancellationTokenSourceLock = new();

    private readonly ILicenseFacade licenseFacade;
    private readonly IEventMessenger eventMessenger;
    private CancellationTokenSource syncStatusCts;
    /// <summary>
    /// Plain fields with no change notification of their own; Update raises notifications for all
    /// properties after setting them.
    /// </summary>
    private int preallocatedCoreLicenses;
    private int preallocatedCoreLicensesUsed;
    private int preallocatedUniversalLicenses;
    private int preallocatedUniversalLicensesUsed;
    private ServerId selectedServerId;

    public PreallocatedStatusControlViewModel(ILicenseFacade licenseFacade, IEventMessenger eventMessenger)
    {
        this.licenseFacade = licenseFacade;
        this.eventMessenger = eventMessenger;

        preallocatedCoreLicenses = 0;
        preallocatedCoreLicensesUsed = 0;
        preallocatedUniversalLicenses = 0;
        preallocatedUniversalLicensesUsed = 0;

        PreallocatedCoreLicensesText = string.Empty;
        PreallocatedUniversalLicensesText = string.Empty;
    }

    public string PreallocatedCoreLicensesText { get; private set; }

    public string PreallocatedUniversalLicensesText { get; private set; }

    /// <summary>
    /// Also true when licenses are used but none are allocated. For example, 0 total and 2 used
    /// still shows the info, and IsMissingCoreLicenses is then true.
    /// </summary>
    public bool HasPreallocatedCoreInfo => preallocatedCoreLicenses > 0 || preallocatedCoreLicensesUsed > 0;

    public bool HasPreallocatedUniversalInfo => preallocatedUniversalLicenses > 0 || preallocatedUniversalLicensesUsed > 0;

    /// <summary>
    /// Looks only at totals, so used counts alone do not make this true.
    /// </summary>
    public bool HasAnyPreallocatedLicenses => preallocatedCoreLicenses > 0 || preallocatedUniversalLicenses > 0;

    /// <summary>
    /// True only when usage exceeds the total. For example, 5 used of 3 is missing, while 3 used of
    /// 3 is not.
    /// </summary>
    public bool IsMissingCoreLicenses => preallocatedCoreLicensesUsed > preallocatedCoreLicenses;

    public bool IsMissingUniversalLicenses => preallocatedUniversalLicensesUsed > preallocatedUniversalLicenses;

    public override void OnLoaded()
    {
        base.OnLoaded();

        // At first load the server id may still be empty; in that case this returns at once and
        // the first real fetch comes from UpdateSelectedServer.
        FetchPreallocatedLicenseInfo();

        eventMessenger.Subscribe<PreallocatedLicenseInformationUpdatedEventArgs>(OnPreallocatedLicenseInformationUpdated);

        Log.Debug("Subscribed to server preallocated license status updates.");
    }

    public override void OnUnloaded()
    {
        eventMessenger.Unsubscribe<PreallocatedLicenseInformationUpdatedEventArgs>(OnPreallocatedLicenseInformationUpdated);

        Log.Debug("Unsubscribed to server preallocated license status updates.");

        LicenseManagementHelper.CancelAndDisposeCts(ref syncStatusCts, cancellationTokenSourceLock);

        base.OnUnloaded();
    }

    /// <summary>
    /// Passing the current id, Empty included, does nothing, so no fetch is repeated for the same
    /// server.
    /// </summary>
    public void UpdateSelectedServer(ServerId newServerId)
    {
        if (selectedServerId == newServerId)
        {
            return;
        }

        Log.Debug($"Selected server changed to server {newServerId}");

        selectedServerId = newServerId;
        FetchPreallocatedLicenseInfo();
    }

    private void OnPreallocatedLicenseInformationUpdated(PreallocatedLicenseInformationUpdatedEventArgs args)
    {
        if (args.ServerId != selectedServerId)
        {
            return;
        }

        Log.Debug($"Server {selectedServerId} has updated preallocated license info available");

        FetchPreallocatedLicenseInfo();
    }

    private void FetchPreallocatedLicenseInfo()
    {
        if (selectedServerId == ServerId.Empty)
        {
            return;
        }

        // The token is taken before Task.Run, so the task uses this fetch's token rather than
        // whatever the field holds later.
        var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref syncStatusCts, cancellationTokenSourceLock);

        Log.Debug($"Updating preallocated license status from server {selectedServerId}");

        // selectedServerId is read inside the task when it runs. Update runs on the thread-pool
        // thread and relies on the notification call for bindings.
        _ = Task.Run(async () =>
        {
            try
            {
                var response = await licenseFacade.GetPreallocatedLicenseSummaryAsync(selectedServerId, cancellationToken);
                Update(response);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Cancelled fetch of updated preallocated license info");
            }
            catch (Exception e)
            {
                Log.Warn($"Failed to fetch updated preallocated license info via the facade: {e}");
            }
        });
    }

    /// <summary>
    /// Texts take the form used, slash, total, then the resource name. For example, 3 used of 5
    /// Core gives "3 / 5 " followed by Resources.Preallocated_CoreLicenseName.
    /// </summary>
    private void Update(PreallocatedLicenseSummaryDto preallocatedLicenseInformation)
    {
        preallocatedCoreLicenses = preallocatedLicenseInformation.Core.TotalLicenses;
        preallocatedCoreLicensesUsed = preallocatedLicenseInformation.Core.LicensesUsed;

        PreallocatedCoreLicensesText =
            $"{preallocatedCoreLicensesUsed} / {preallocatedCoreLicenses} {Resources.Preallocated_CoreLicenseName}";

        preallocatedUniversalLicenses = preallocatedLicenseInformation.Universal.TotalLicenses;
        preallocatedUniversalLicensesUsed = preallocatedLicenseInformation.Universal.LicensesUsed;

        PreallocatedUniversalLicensesText =
            $"{preallocatedUniversalLicensesUsed} / {preallocatedUniversalLicenses} {Resources.Preallocated_UniversalLicenseName}";

        Log.Debug($"Preallocated info for server {selectedServerId} updated: {LogFormat(preallocatedLicenseInformation)}");

        // Update all property texts
        NotifyAllPropertiesChanged();
    }

    /// <summary>
    /// Accepts a null summary or null parts and counts missing parts as 0. For example, a null
    /// Universal with Core 2 of 4 gives "[2/4 Core, 0/0 Universal]".
    /// </summary>
    private static string LogFormat(PreallocatedLicenseSummaryDto summaryDto)
    {
        if (summaryDto == null)
        {
            return "[null]";
        }

        return $"[{summaryDto.Core?.LicensesUsed ?? 0}/{summaryDto.Core?.TotalLicenses ?? 0} Core, {summaryDto.Universal?.LicensesUsed ?? 0}/{summaryDto.Universal?.TotalLicenses ?? 0} Universal]";
    }
}

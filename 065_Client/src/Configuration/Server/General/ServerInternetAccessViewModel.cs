/*
 * Keeps a per-server internet-access checkbox in step with the server. Values arrive from an
 * explicit load or from update events, and user toggles are written back asynchronously. A
 * last-known status field separates the two directions: values coming from the server are recorded
 * there before the bound property is set, so they never trigger a save. Each save disables the
 * checkbox until it ends and, on failure, flips the box back if the same server is still selected.
 * OnLoaded and OnUnloaded must be paired, since they add and remove the event subscription and
 * unloading disposes the save's token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.Common.InternetPermission;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.Server.General;

public class ServerInternetAccessViewModel : ViewModelBase
{
    private readonly IViewService viewService;
    private readonly IEventMessenger eventMessenger;
    private readonly IInternetPermissionFacade internetPermissionFacade;
    /// <summary>
    /// Unknown until a server value or a first toggle is recorded; while it is Unknown, a toggle is
    /// not sent to the server.
    /// </summary>
    private TriStateBoolean lastKnownInternetAccessAllowedStatus = TriStateBoolean.Unknown;
    private ServerId selectedServerId;
    /// <summary>
    /// Source of the token for the running save; it is renewed for each save and disposed on
    /// unload.
    /// </summary>
    private CancellationTokenSource? applyChangesCancellationTokenSource;

    public ServerInternetAccessViewModel(
        ServerId selectedServerId,
        IViewService viewService,
        IEventMessenger eventMessenger,
        IInternetPermissionFacade internetPermissionFacade)
    {
        this.selectedServerId = selectedServerId;
        this.viewService = viewService;
        this.eventMessenger = eventMessenger;
        this.internetPermissionFacade = internetPermissionFacade;
        InternetPermissionCheckboxEnabled = true;
    }

    public bool AllowInternetAccess
    {
        get => Get<bool>();
        set
        {
            // The old value is read before Set so the apply step can compare. The status is
            // recorded only afterwards, so apply still sees the status from before this change.
            // Example: the status is True and the user unchecks the box, so old is true and new is
            // false; the status True differs from false, so false is saved and the status becomes
            // False.
            bool oldValue = this.AllowInternetAccess;
            this.Set(value);
            this.ApplyInternetSettingFromCheckBox(value, oldValue);
            this.lastKnownInternetAccessAllowedStatus = Private.Converter.ToTriStateBoolean(this.AllowInternetAccess);
        }
    }

    public bool InternetPermissionCheckboxEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        this.eventMessenger.Subscribe<InternetPermissionUpdatedEventArgs>(this.OnInternetAccessAllowedSettingUpdated);
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        this.eventMessenger.Unsubscribe<InternetPermissionUpdatedEventArgs>(this.OnInternetAccessAllowedSettingUpdated);
        CancellationTokenHandler.DisposeCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
    }

    public async Task LoadServerInternetAccessSettingsAsync(ServerId serverId, CancellationToken ct)
    {
        this.selectedServerId = serverId;
        await this.LoadInternetAccessSettingsAsync(serverId, ct);
    }

    private void ApplyInternetSettingFromCheckBox(bool newStatusValue, bool oldStatusValue)
    {
        // Saves only when the value really changed, the status is known and the status differs
        // from the new value. A value that came from the server already matches the status, so it
        // is skipped.
        if (oldStatusValue != newStatusValue &&
            lastKnownInternetAccessAllowedStatus != TriStateBoolean.Unknown &&
            Private.Converter.ToBoolean(this.lastKnownInternetAccessAllowedStatus) != newStatusValue)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
            // The save is not awaited, so the setter returns at once; AllowInternetAccess already
            // holds the new value here.
            this.ApplyInternetAccessAllowedSettingAsync(AllowInternetAccess, this.applyChangesCancellationTokenSource.Token).CrashOnFaulted();
        }
    }

    private void OnInternetAccessAllowedSettingUpdated(InternetPermissionUpdatedEventArgs e)
    {
        // Recording the status first makes the following property assignment match it, so the
        // server's own value is not saved back.
        this.lastKnownInternetAccessAllowedStatus = Private.Converter.ToTriStateBoolean(e.InternetAccessAllowed);
        this.AllowInternetAccess = e.InternetAccessAllowed;
    }

    /// <summary>
    /// Only InvalidOperationException is handled here, by logging and a warning box; other
    /// exceptions reach the caller of LoadServerInternetAccessSettingsAsync.
    /// </summary>
    private async Task LoadInternetAccessSettingsAsync(ServerId serverId, CancellationToken ct)
    {
        try
        {
            bool allowed = await this.internetPermissionFacade.GetAllowInternetAccessAsync(serverId, ct);
            this.lastKnownInternetAccessAllowedStatus = Private.Converter.ToTriStateBoolean(allowed);
            this.AllowInternetAccess = allowed;
        }
        catch (InvalidOperationException exception)
        {
            Log.Warn(exception);
            this.viewService.ShowMessageBox(
                this,
                Resources.Failed_to_retrieve_internet_permission,
                Resources.Server_InternetPermission_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }
    }

    private async Task ApplyInternetAccessAllowedSettingAsync(bool isInternetAccessAllowed, CancellationToken ct)
    {
        // The server is captured before the await, so a revert only happens if the same server is
        // still selected when the save fails.
        var serverId = this.selectedServerId;
        try
        {
            // If the token is already cancelled, the checkbox is never disabled, and the finally
            // block still re-enables it.
            ct.ThrowIfCancellationRequested();
            this.InternetPermissionCheckboxEnabled = false;
            await this.internetPermissionFacade.SetAllowInternetAccessAsync(serverId, isInternetAccessAllowed, ct);
        }
        catch (OperationCanceledException)
        {
            Log.Debug("Saving internet access allowed status was cancelled.");
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // A failed save is logged and the checkbox reverted while the same server is shown;
            // no message is shown.
            Log.Warn("Error when setting the Server's internet access allowed setting to {0}. Exception: {1}", isInternetAccessAllowed, ex);
            if (this.selectedServerId == serverId)
            {
                // The status is set before the property so the reverted value matches it and is
                // not itself saved.
                this.lastKnownInternetAccessAllowedStatus = Private.Converter.ToTriStateBoolean(!isInternetAccessAllowed);
                this.AllowInternetAccess = !isInternetAccessAllowed;
            }
        }
        finally
        {
            // Runs after success, cancellation and failure alike, so this save does not leave the
            // checkbox disabled.
            this.InternetPermissionCheckboxEnabled = true;
        }
    }
}

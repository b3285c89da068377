/*
 * Keeps a per-server checkbox for sharing anonymous data in step with the server, and mirrors
 * whether that server allows internet access. Loading reads both values concurrently, and update
 * events for either value are received between OnLoaded and OnUnloaded. A last-known status is
 * recorded before server values are assigned, so only user toggles are written back,
 * asynchronously. A failed or cancelled save is only logged: the checkbox keeps the new value and
 * no message is shown.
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
using WindowsClientApi.Common.ServerTelemetrySetting;

namespace Client.Configuration.Server.General;

public class ServerTelemetryViewModel : ViewModelBase
{
    private readonly IServerTelemetryFacade serverTelemetryFacade;
    private readonly IViewService viewService;
    private readonly IEventMessenger eventMessenger;
    private readonly IInternetPermissionFacade internetPermissionFacade;
    /// <summary>
    /// Unknown until a server value or a first toggle is recorded; while it is Unknown, a toggle is
    /// not saved.
    /// </summary>
    private TriStateBoolean lastKnownShareAnonymousDataStatus = TriStateBoolean.Unknown;
    private ServerId selectedServerId;
    private CancellationTokenSource? applyChangesCancellationTokenSource;

    public ServerTelemetryViewModel(
        ServerId selectedServerId,
        IServerTelemetryFacade serverTelemetryFacade,
        IViewService viewService,
        IEventMessenger eventMessenger,
        IInternetPermissionFacade internetPermissionFacade)
    {
        this.selectedServerId = selectedServerId;
        this.serverTelemetryFacade = serverTelemetryFacade;
        this.viewService = viewService;
        this.eventMessenger = eventMessenger;
        this.internetPermissionFacade = internetPermissionFacade;
    }

    public bool MayShareAnonymousData
    {
        get => Get<bool>();
        set
        {
            // The old value is read before Set, and the apply step compares against the status
            // from before this change; only then is the status updated. Example: the status is
            // False and the user checks the box, so old is false and new is true; the status
            // differs from true, so true is saved and the status becomes True.
            bool oldStatus = MayShareAnonymousData;
            this.Set(value);
            this.ApplyTelemetrySettingFromCheckBox(this.MayShareAnonymousData, oldStatus);
            this.lastKnownShareAnonymousDataStatus = Private.Converter.ToTriStateBoolean(this.MayShareAnonymousData);
        }
    }

    /// <summary>
    /// Mirrors the server's internet permission from load and update events; nothing in this class
    /// reads it back.
    /// </summary>
    public bool IsInternetAccessAllowed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        this.eventMessenger.Subscribe<ServerTelemetrySettingsEventArgs>(this.TelemetrySettingsChanged);
        this.eventMessenger.Subscribe<InternetPermissionUpdatedEventArgs>(this.OnInternetAccessAllowedSettingUpdated);
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        this.eventMessenger.Unsubscribe<ServerTelemetrySettingsEventArgs>(this.TelemetrySettingsChanged);
        this.eventMessenger.Unsubscribe<InternetPermissionUpdatedEventArgs>(this.OnInternetAccessAllowedSettingUpdated);
        CancellationTokenHandler.DisposeCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
    }

    public async Task LoadServerTelemetrySettingsAsync(ServerId serverId, CancellationToken ct)
    {
        this.selectedServerId = serverId;
        await this.LoadTelemetrySettingsAsync(serverId, ct);
    }

    private void ApplyTelemetrySettingFromCheckBox(bool newStatusValue, bool oldStatusValue)
    {
        // Skips server-supplied values, which already match the recorded status, and any change
        // made while the status is Unknown.
        if (oldStatusValue != newStatusValue &&
            this.lastKnownShareAnonymousDataStatus != TriStateBoolean.Unknown &&
            Private.Converter.ToBoolean(this.lastKnownShareAnonymousDataStatus) != newStatusValue)
        {
            this.ApplyTelemetrySettings(this.MayShareAnonymousData);
        }
    }

    private void TelemetrySettingsChanged(ServerTelemetrySettingsEventArgs e)
    {
        // The status is set first, so the following assignment equals it and the event's value is
        // not sent back.
        this.lastKnownShareAnonymousDataStatus = Private.Converter.ToTriStateBoolean(e.MayShareAnonymousData);
        this.MayShareAnonymousData = e.MayShareAnonymousData;
    }

    private void OnInternetAccessAllowedSettingUpdated(InternetPermissionUpdatedEventArgs e)
    {
        this.IsInternetAccessAllowed = e.InternetAccessAllowed;
    }

    private async Task LoadTelemetrySettingsAsync(ServerId serverId, CancellationToken ct)
    {
        try
        {
            // Both requests start before either is awaited and run concurrently; the awaits after
            // WhenAll return already completed results.
            Task<TelemetrySettingsDto> telemetrySettingsTask = this.serverTelemetryFacade.GetServerTelemetrySettingsAsync(serverId, ct);
            Task<bool> internetAccessSettingsTask = this.internetPermissionFacade.GetAllowInternetAccessAsync(serverId, ct);

            // If either request fails, WhenAll throws and neither value is applied; only
            // InvalidOperationException is handled, and other exceptions go to the caller.
            await Task.WhenAll(telemetrySettingsTask, internetAccessSettingsTask);
            TelemetrySettingsDto telemetrySettings = await telemetrySettingsTask;
            this.lastKnownShareAnonymousDataStatus = Private.Converter.ToTriStateBoolean(telemetrySettings.MayShareAnonymousData);
            this.MayShareAnonymousData = telemetrySettings.MayShareAnonymousData;
            this.IsInternetAccessAllowed = await internetAccessSettingsTask;
        }
        catch (InvalidOperationException exception)
        {
            Log.Warn(exception);
            this.viewService.ShowMessageBox(
                this,
                Resources.Failed_to_retrieve_the_Telemetry,
                Resources.Server_Telemetry,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }
    }

    private void ApplyTelemetrySettings(bool telemetrySwitch)
    {
        // The DTO takes the server selected at this moment, so a later server switch does not
        // redirect the save.
        TelemetrySettingsDto settings = new(this.selectedServerId, telemetrySwitch);

        CancellationTokenHandler.RenewCancellationTokenSource(ref this.applyChangesCancellationTokenSource);
        // Not awaited; the token comes from the source renewed for this save, which OnUnloaded
        // disposes.
        this.ApplyTelemetrySettingsAsync(settings, this.applyChangesCancellationTokenSource.Token).CrashOnFaulted();
    }

    private async Task ApplyTelemetrySettingsAsync(TelemetrySettingsDto status, CancellationToken ct)
    {
        try
        {
            // A save whose token is already cancelled never reaches the facade.
            ct.ThrowIfCancellationRequested();
            await this.serverTelemetryFacade.UpdateServerTelemetrySettingsAsync(status, ct);
        }
        catch (OperationCanceledException)
        {
            Log.Debug("Saving Telemetry status was cancelled.");
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Nothing is reverted here: the checkbox and the status keep the value that failed to
            // save.
            Log.Warn("Error when setting the Server's Telemetry setting to {0}. Exception: {1}", status.MayShareAnonymousData, ex);
        }
    }
}

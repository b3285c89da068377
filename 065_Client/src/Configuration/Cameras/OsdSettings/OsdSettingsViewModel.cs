/*
 * Backs the OSD settings window for one camera: it loads the camera's OSD list and options, tracks
 * the selection, and drives add, remove and edit through OsdSettingsService. Loading starts in the
 * constructor and requests options and list in parallel. A newer load cancels an older one through
 * the shared loadCts field, and only the load that still owns that field clears the progress
 * indicator. Add and edit open an OsdEditViewModel, ONVIF-aware when options were read or
 * text-only when not, whose completion callback closes the editor and can trigger a reload.
 * CanAddOsd is recomputed from the options' limits and the current list after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.OsdSettings;

public class OsdSettingsViewModel : WindowViewModelBase
{
    private readonly OsdSettingsService onvifMediaService;
    private readonly IViewService viewService;
    private readonly CameraModel camera;
    private RelayCommandAsync addOsdCommand;
    private RelayCommandAsync removeOsdCommand;
    private RelayCommandAsync editOsdCommand;
    /// <summary>
    /// Options cached by the last load or add. Null means the camera returned none, which selects
    /// the text-only editor and lets UpdateCanAddOsd allow adding.
    /// </summary>
    private OsdOptionsDto? osdOptions;
    /// <summary>
    /// Source of the load in progress. LoadOsdsAsync compares against it so that a superseded load
    /// does not reset state now owned by a newer one.
    /// </summary>
    private CancellationTokenSource? loadCts;

    public OsdSettingsViewModel(OsdSettingsService onvifMediaService, IViewService viewService, CameraModel camera)
    {
        this.onvifMediaService = onvifMediaService;
        this.viewService = viewService;
        this.camera = camera;

        this.OsdItems = [];
        this.CloseCommand = new RelayCommand(CloseDialog);
        // Started without awaiting; LoadOsdsAsync handles its own errors and reports them in a
        // message box.
        this.LoadOsds();
    }

    public ObservableCollection<OnvifOsdConfigurationDto> OsdItems { get; }

    public OnvifOsdConfigurationDto? SelectedOsd
    {
        get => Get<OnvifOsdConfigurationDto?>();
        set
        {
            Set(value);
            // Any selection allows removal. Editing needs an OSDType of "Text" (any casing) and a
            // text type other than Date_and_Time: a Text OSD of type Plain enables edit, one of
            // type Date_and_Time does not.
            this.CanRemoveOsd = value != null;
            this.CanEditOsd = value != null && string.Equals(value.OSDType, "Text", StringComparison.OrdinalIgnoreCase)
                            && value.TextType != OsdTextTypeDto.Date_and_Time;
        }
    }

    public bool CanRemoveOsd
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool CanEditOsd
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool CanAddOsd
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsEditingOsd
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowProgress
    {
        get => Get<bool>();
        set => Set(value);
    }

    public OsdEditViewModel? ActiveOsdEditViewModel
    {
        get => Get<OsdEditViewModel?>();
        set => Set(value);
    }

    public ICommand AddOsdCommand
    {
        get
        {
            // Created on first access and reused, so every binding gets the same command instance.
            this.addOsdCommand ??= new RelayCommandAsync(this.AddOsdAsync);

            return this.addOsdCommand;
        }
    }

    public ICommand RemoveOsdCommand
    {
        get
        {
            this.removeOsdCommand ??= new RelayCommandAsync(this.RemoveOsdAsync);

            return this.removeOsdCommand;
        }
    }

    public ICommand EditOsdCommand
    {
        get
        {
            this.editOsdCommand ??= new RelayCommandAsync(this.EditOsdAsync);

            return this.editOsdCommand;
        }
    }

    public override void OnUnloaded()
    {
        // Cancels a pending load so that its results are not applied after the view is gone.
        this.CancelLoading();
        base.OnUnloaded();
    }

    internal void CancelLoading()
    {
        this.loadCts?.Cancel();
    }

    private void LoadOsds()
    {
        _ = this.LoadOsdsAsync();
    }

    private async Task LoadOsdsAsync()
    {
        // Cancels any earlier load before this one claims loadCts.
        this.CancelLoading();

        // Disposed when the method returns. The finally block runs first and resets loadCts if
        // this source still owns it, so CancelLoading is not left holding a disposed source by
        // this method.
        using var cancellationSource = new CancellationTokenSource();
        var ct = cancellationSource.Token;
        this.loadCts = cancellationSource;
        this.ShowProgress = true;

        try
        {
            Log.Info("Loading OSDs for camera.");

            try
            {
                var osdOptionsTask = this.TryGetOsdOptionsAsync(ct);
                var osdsTask = this.onvifMediaService.GetOSDsAsync(this.camera, ct);

                // TryGetOsdOptionsAsync yields null rather than failing, so only a list failure or
                // a cancellation leaves this block with an exception.
                await Task.WhenAll(osdOptionsTask, osdsTask).ConfigureAwait(true);

                // If cancellation arrived while the requests were in flight but did not make them
                // throw, the results are discarded rather than written over the list.
                ct.ThrowIfCancellationRequested();

                this.osdOptions = await osdOptionsTask.ConfigureAwait(true);
                var osds = await osdsTask.ConfigureAwait(true);

                // The list is cleared and refilled, so the selection is restored by token instead
                // of by object.
                var previousSelectionToken = this.SelectedOsd?.Token;

                this.OsdItems.Clear();

                foreach (var osdConfigurationDto in osds)
                {
                    this.OsdItems.Add(osdConfigurationDto);
                }

                if (this.OsdItems.Count > 0)
                {
                    // For example, with a previous token B and a new list A, B, C, B stays
                    // selected; if B is gone or nothing was selected, A is selected.
                    this.SelectedOsd = string.IsNullOrEmpty(previousSelectionToken)
                        ? this.OsdItems[0]
                        : this.OsdItems.FirstOrDefault(osd => string.Equals(osd.Token, previousSelectionToken, StringComparison.Ordinal))
                          ?? this.OsdItems[0];
                }
                else
                {
                    this.SelectedOsd = null;
                }

                this.UpdateCanAddOsd();
                Log.Info($"Loaded {this.OsdItems.Count} OSDs for camera.");
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // A cancellation comes from a newer load or from unloading, so no message is
                // shown.
                Log.Debug("Canceled loading OSDs for camera.");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to load OSDs. {ex}");

                this.viewService.ShowMessageBoxWithTelemetry(this, Resources.OsdSettingsViewModel_FailedToLoadOsds,
                    Resources.CameraManagement_ImageConfiguration_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    UserInteractionTelemetryResources.FailedToLoadOsds);
            }
        }
        finally
        {
            // Only the load still registered in loadCts hides the progress indicator; a superseded
            // load leaves ShowProgress to the newer one.
            if (ReferenceEquals(this.loadCts, cancellationSource))
            {
                this.loadCts = null;
                this.ShowProgress = false;
            }
        }
    }

    private async Task AddOsdAsync()
    {
        Log.Info("ControlEvent - Add OSD pressed");

        try
        {
            // Options are fetched again only while the cache is null, for example after a load
            // that could not read them.
            this.osdOptions ??= await this.TryGetOsdOptionsAsync();
            this.UpdateCanAddOsd();

            // False when the per-type or total limits are reached, or when the options report no
            // OSD or no text support.
            if (!this.CanAddOsd)
            {
                return;
            }

            this.ActiveOsdEditViewModel = this.osdOptions != null
                ? new OsdEditViewModel(this.onvifMediaService, this.viewService, this.camera, this.osdOptions, this.OsdItems, this.OnOsdEditCompleted)

                // Legacy non-Onvif OSD editing (only available for text)
                : new OsdEditViewModel(this.onvifMediaService, this.viewService, this.camera, this.OnOsdEditCompleted);

            this.IsEditingOsd = true;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to add OSD. {ex}");
            this.viewService.ShowMessageBoxWithTelemetry(this, Resources.OsdSettingsViewModel_FailedToAddOsd,
                Resources.CameraManagement_ImageConfiguration_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.FailedToAddOsd);
        }
    }

    private async Task RemoveOsdAsync()
    {
        Log.Info("ControlEvent - Remove OSD pressed");

        if (this.SelectedOsd == null)
        {
            return;
        }

        try
        {
            // Captured before the await so that the same item is removed even if the selection
            // changes while the delete runs.
            var osdToDelete = this.SelectedOsd;

            // CancellationToken.None means unloading the view does not stop a delete already sent.
            await this.onvifMediaService.DeleteOSDAsync(this.camera, osdToDelete.Token, CancellationToken.None);

            // The list is updated locally, and only after the delete succeeded, instead of
            // reloading from the camera.
            this.OsdItems.Remove(osdToDelete);
            this.SelectedOsd = null;
            this.UpdateCanAddOsd();
            Log.Info($"Deleted OSD {osdToDelete.Token}");
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to delete OSD. {ex}");

            this.viewService.ShowMessageBoxWithTelemetry(this, Resources.OsdSettingsViewModel_FailedToDeleteOsd,
                Resources.CameraManagement_ImageConfiguration_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.FailedToDeleteOsd);
        }
    }

    private async Task EditOsdAsync()
    {
        Log.Info("ControlEvent - Edit OSD pressed");

        if (this.SelectedOsd == null)
        {
            return;
        }

        var osdConfig = this.SelectedOsd;

        try
        {
            // Unlike adding, editing always fetches options again and does not update the cached
            // osdOptions.
            var osdOptions = await this.TryGetOsdOptionsAsync();

            this.ActiveOsdEditViewModel = osdOptions != null
                ? new OsdEditViewModel(this.onvifMediaService, this.viewService, this.camera, osdConfig, osdOptions, this.OsdItems, this.OnOsdEditCompleted)

                // Legacy non-Onvif OSD editing (only available for text)
                : new OsdEditViewModel(this.onvifMediaService, this.viewService, this.camera, osdConfig, this.OnOsdEditCompleted);

            this.IsEditingOsd = true;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to open edit dialog. {ex}");

            this.viewService.ShowMessageBoxWithTelemetry(this, Resources.OsdSettingsViewModel_FailedToOpenEditDialog,
                Resources.CameraManagement_ImageConfiguration_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                UserInteractionTelemetryResources.FailedToOpenOsdEditDialog);
        }
    }

    /// <summary>
    /// Returns null for any non-fatal failure except a cancellation the caller requested, so
    /// callers treat missing options as the text-only path.
    /// </summary>
    private async Task<OsdOptionsDto?> TryGetOsdOptionsAsync(CancellationToken ct = default)
    {
        try
        {
            return await this.onvifMediaService.GetOSDOptionsAsync(this.camera, ct);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Debug($"Failed to retrieve OSD options for camera {this.camera}. Falling back to legacy/default behavior. Exception: {ex}");

            return null;
        }
    }

    /// <summary>
    /// Passed to every OsdEditViewModel. It closes the editor and, when shouldReload is true,
    /// refreshes the list from the camera.
    /// </summary>
    private void OnOsdEditCompleted(bool shouldReload)
    {
        this.IsEditingOsd = false;
        this.ActiveOsdEditViewModel = null;

        if (shouldReload)
        {
            _ = this.LoadOsdsAsync();
        }
    }

    private void UpdateCanAddOsd()
    {
        // Without options, nothing limits adding.
        if (this.osdOptions == null)
        {
            this.CanAddOsd = true;

            return;
        }

        // A missing or empty supported-type list counts as supporting text OSDs.
        var supportsPlainTextOsd = this.osdOptions.SupportedOsdTypes == null || this.osdOptions.SupportedOsdTypes.Count == 0
            || this.osdOptions.SupportedOsdTypes.Contains(OsdTypeDto.Text);

        // Empty or missing supported text types fall back to every enum value. Date_and_Time never
        // counts, so some other type must still have capacity: with MaxPlainTextOsds 1 and one
        // Plain text OSD present, Plain no longer qualifies but Date still can.
        var supportsAnyTextOsd = (this.osdOptions.SupportedTextTypes?.Count > 0
                ? (IEnumerable<OsdTextTypeDto>)this.osdOptions.SupportedTextTypes
                : Enum.GetValues(typeof(OsdTextTypeDto)).Cast<OsdTextTypeDto>())
            .Any(textType => textType != OsdTextTypeDto.Date_and_Time
                && OsdTextTypeLimits.HasCapacity(this.osdOptions, this.OsdItems, textType));

        // A MaxTotalOsds of zero or less means no total limit; with a limit of 4 and 4 items,
        // adding is disabled.
        this.CanAddOsd = this.osdOptions.SupportsOsd
                       && supportsPlainTextOsd
                       && supportsAnyTextOsd
                       && (this.osdOptions.MaxTotalOsds <= 0 || this.OsdItems.Count < this.osdOptions.MaxTotalOsds);
    }

    private void CloseDialog()
    {
        Log.Info("ControlEvent - Close window pressed");

        // Closes the window that owns the view. If no owner is found, the attempt is logged and
        // the window stays open.
        var owner = this.View.FindOwner();

        if (owner == null)
        {
            Log.Warn("Failed to close dialog. Owner couldn't be found");

            return;
        }

        owner.Close();
    }
}

/*
 * Wraps reading and saving a server's scheduled export configuration in progress dialogs, and
 * turns the server's validation result into a message box for the user. The update path converts
 * the data object to a DTO, sends it through the facade inside a progress dialog with telemetry,
 * and then maps the returned result to true or false. The read path has a plain overload that
 * fetches the DTO and converts it back to a data object. A second read overload runs that same
 * fetch inside a progress dialog.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Cameras.Record.Data;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Server.ScheduledExport;

internal class ScheduledExport : IScheduledExport
{
    private readonly IScheduledExportFacade scheduledExportFacade;
    private readonly IProgressService progressService;
    private readonly IViewService viewService;

    public ScheduledExport(IScheduledExportFacade scheduledExportFacade, IProgressService progressService, IViewService viewService)
    {
        this.scheduledExportFacade = scheduledExportFacade;
        this.progressService = progressService;
        this.viewService = viewService;
    }

    /// <summary>
    /// Returns true only when the server returned a result and that result is none of the three
    /// rejections handled below; every rejection also shows the user an information message box.
    /// </summary>
    public async Task<bool> UpdateAsync(IViewModelBase owner, ServerId serverId, ScheduledExportConfigurationDO schedule)
    {
        Parameter.RequiresNotNull(owner);
        var result = await progressService.ShowProgressWithTelemetryAsync(
            owner,
            (model, ct) =>
            {
                model.Title = Resources.ScheduledExport_Title;
                model.Message = Resources.ScheduledExport_Update;
                // Registers the failure text shown for any exception type while the progress
                // dialog runs the save.
                model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Update);

                try
                {
                    return scheduledExportFacade.UpdateScheduledExportConfigurationAsync(serverId,
                        AcsDtoDOConverter.ConvertToScheduledExportConfigurationDto(schedule), ct);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    return Task.FromResult<ScheduledExportConfigurationResultDto>(null);
                }
            }, UserInteractionTelemetryResources.UpdatingScheduleExportConfiguration);

        // A null result, as produced by the catch above, counts as failure and shows no message
        // box here.
        if (result is null)
        {
            return false;
        }

        // Any result value not listed below, including ones added later, falls into the default
        // branch and is treated as a successful save.
        switch (result.Result)
        {
            case ScheduledExportConfigurationResult.PathNotValid:
                Log.Warn("The specified path is invalid");
                viewService.ShowMessageBoxWithTelemetry(owner, Resources.ScheduledExport_InvalidPath, Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.ScheduleExportPathInvalid);
                return false;

            case ScheduledExportConfigurationResult.PathUnauthorizedAccess:
                Log.Warn("Unauthorized to access the specified path");
                viewService.ShowMessageBoxWithTelemetry(owner, Resources.ScheduledExport_UnauthorizedAccess, Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.UnauthorizedAccessToScheduleExportPath);
                return false;

            case ScheduledExportConfigurationResult.NoRecordingCapability:
                Log.Warn("No recording capability for LanreRen.");
                viewService.ShowMessageBoxWithTelemetry(owner, Resources.ScheduledExport_NoRecordingCapability, Resources.ScheduledExport_Title, MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.MissingWindowsMediaFormatRuntime);
                return false;
            default:
                Log.Debug("Update successful");
                return true;
        }
    }

    /// <summary>
    /// Has no UI and catches nothing, so facade exceptions and cancellation reach the caller
    /// unchanged.
    /// </summary>
    public async Task<ScheduledExportConfigurationDO> GetAsync(ServerId serverId, CancellationToken ct)
    {
        var scheduledExportConfiguration = await scheduledExportFacade.GetScheduledExportConfigurationAsync(serverId, ct);

        return AcsDtoDOConverter.ConvertToScheduledExportConfigurationDO(scheduledExportConfiguration);
    }

    /// <summary>
    /// Runs the non-UI overload inside a progress dialog, passing the dialog's cancellation token
    /// through as ct.
    /// </summary>
    public Task<ScheduledExportConfigurationDO> GetAsync(Window owner, ServerId serverId)
    {
        Parameter.RequiresNotNull(owner);
        return progressService.ShowProgressWithTelemetryAsync(
            owner, async (model, ct) =>
                {
                    model.Title = Resources.ScheduledExport_Title;
                    model.Message = Resources.ScheduledExport_Get;
                    model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Get);
                    return await GetAsync(serverId, ct);
                }
            , UserInteractionTelemetryResources.RetrievingScheduleExportConfiguration);
    }
}

/*
 * Pushes a scheduled export configuration to a server and reads it back, running each server call
 * inside a progress dialog that records telemetry. The update path converts the domain object to a
 * DTO through AcsDtoDOConverter and sends it through the facade inside the progress service. It
 * then turns the returned result code into either a warning log, a message box and false, or true.
 * Reads go through the facade and convert the DTO back to the domain object; the Window overload
 * runs the same read inside a progress dialog. The class holds only its three injected services
 * and keeps no state between calls.
 */
namespace Client.Configuration.Scheduling.Export
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Common.Telemetering;
    using Client.Configuration.Cameras.Record;
    using Client.Configuration.Cameras.Record.Data;
    using Client.Properties;
    using WindowsClientApi.Video.Recording;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Bookmarks;
    using Servers = Telvonex.ClientCommunication.Servers;

    internal class ScheduledExport : IScheduledExport
    {
        private readonly IScheduledExportFacade scheduledExportFacade;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;

        public ScheduledExport(
            IScheduledExportFacade scheduledExportFacade,
            IProgressService progressService,
            IViewService viewService)
        {
            this.scheduledExportFacade = scheduledExportFacade;
            this.progressService = progressService;
            this.viewService = viewService;
        }

        public async Task<bool> UpdateAsync(
            IViewModelBase owner,
            Servers.ServerId serverId,
            ScheduledExportConfigurationDO schedule)
        {
            Parameter.RequiresNotNull(owner);

            // The progress model's title, message and error text are set inside the callback, so
            // they belong to this one dialog. The Exception error message is registered before the
            // facade call starts.
            var result = await this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                (model, ct) =>
                {
                    model.Title = Resources.ScheduledExport_Title;
                    model.Message = Resources.ScheduledExport_Update;

                    model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Update);

                    // The catch only covers exceptions thrown before the facade hands back its
                    // task. A fault inside the returned task passes on to the progress service
                    // instead.
                    try
                    {
                        return this.scheduledExportFacade.UpdateScheduledExportConfigurationAsync(
                            serverId,
                            AcsDtoDOConverter.ConvertToScheduledExportConfigurationDto(schedule),
                            ct);
                    }
                    catch (Exception ex) when (ex.IsNotFatal())
                    {
                        // A null task result is cast to the DTO type so the lambda's return type
                        // stays the same as on the success branch.
                        return System.Threading.Tasks.Task.FromResult((ScheduledExportConfigurationResultDto)null);
                    }
                },
                UserInteractionTelemetryResources.UpdatingScheduleExportConfiguration);

            // A null result means the update did not produce an answer, so the caller gets false
            // and no result-specific message is shown.
            if (result == null)
            {
                return false;
            }

            // Each of the three rejection codes logs a warning, shows an OK-only message box
            // titled with the export title, and returns false. Every other result code falls
            // through to the default branch and counts as success.
            switch (result.Result)
            {
                case ScheduledExportConfigurationResult.InvalidPath:
                    Log.Warn("The specified path is invalid");
                    this.viewService.ShowMessageBoxWithTelemetry(
                        owner,
                        Resources.ScheduledExport_InvalidPath,
                        Resources.ScheduledExport_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        UserInteractionTelemetryResources.ScheduleExportPathInvalid);
                    return false;

                case ScheduledExportConfigurationResult.UnauthorizedAccess:
                    Log.Warn("Unauthorized to access the specified path");
                    this.viewService.ShowMessageBoxWithTelemetry(
                        owner,
                        Resources.ScheduledExport_UnauthorizedAccess,
                        Resources.ScheduledExport_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        UserInteractionTelemetryResources.UnauthorizedAccessToScheduleExportPath);
                    return false;

                case ScheduledExportConfigurationResult.NoRecordingCapability:
                    Log.Warn("No recording capability for LanreRen.");
                    this.viewService.ShowMessageBoxWithTelemetry(
                        owner,
                        Resources.ScheduledExport_NoRecordingCapability,
                        Resources.ScheduledExport_Title,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        UserInteractionTelemetryResources.MissingWindowsMediaFormatRuntime);
                    return false;

                default:
                    Log.Debug("Update successful");
                    return true;
            }
        }

        /// <summary>
        /// Reads without any progress UI. The token is passed straight to the facade, and the DTO
        /// it returns is converted to the domain object.
        /// </summary>
        public async Task<ScheduledExportConfigurationDO> GetAsync(
            Servers.ServerId serverId,
            CancellationToken ct)
        {
            var cfg = await this.scheduledExportFacade.GetScheduledExportConfigurationAsync(serverId, ct);
            return AcsDtoDOConverter.ConvertToScheduledExportConfigurationDO(cfg);
        }

        /// <summary>
        /// Wraps the token-taking overload in a progress dialog owned by the window. The progress
        /// service supplies the cancellation token.
        /// </summary>
        public Task<ScheduledExportConfigurationDO> GetAsync(Window owner, Servers.ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);

            return this.progressService.ShowProgressWithTelemetryAsync(
                owner,
                async (model, ct) =>
                {
                    model.Title = Resources.ScheduledExport_Title;
                    model.Message = Resources.ScheduledExport_Get;

                    model.AddErrorMessage<Exception>(Resources.ScheduledExport_Failed_Get);
                    return await this.GetAsync(serverId, ct);
                },
                UserInteractionTelemetryResources.RetrievingScheduleExportConfiguration);
        }
    }
}

/*
 * Runs the interactive data collection for a set of devices. GetAndSaveDataAsync merges the
 * devices' API modes into one support flag, shows the collection dialog with presets filtered by
 * that flag, and stops quietly if the user does not confirm. On confirmation it builds an import
 * task from the dialog choices and registers it with the job scheduler. It then asks the facade to
 * start the collection job under that task's id. All of this runs inside a progress dialog that
 * records telemetry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Application.Jobs;
using Client.Common;
using Client.Common.Telemetering;
using Client.Management.CollectData.Private.UI;
using Client.Properties;

using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.CollectData;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.CollectData.Private
{
    /// <summary>
    /// Service for collecting data from a device
    /// </summary>
    internal class CollectDataService : ICollectDataService
    {
        private readonly ICollectDataFacade collectDataFacade;
        private readonly Func<ICollectDataDialogViewModel> collectDataDialogViewModelProvider;
        /// <summary>
        /// Creates the client task that receives the results, given the dialog choices and the
        /// distinct servers the devices belong to.
        /// </summary>
        private readonly Func<DialogResult, ServerId[], ImportCollectedDataClientTask> taskProvider;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IClientJobScheduler jobScheduler;

        /// <summary>
        /// Creates an instance of CollectDataService.
        /// </summary>
        /// <param name="viewService">Service for showing dialogs</param>
        /// <param name="collectDataDialogViewModelProvider">The dialog providing collect data options to the operator</param>
        /// <param name="taskProvider">A function capable of creating ImportCollectedDataClientTask</param>
        /// <param name="collectDataFacade">The service used to collect data from a device</param>
        /// <param name="progressService">Used to display progress information to the operator</param>
        /// <param name="jobScheduler"></param>
        public CollectDataService(IViewService viewService, Func<ICollectDataDialogViewModel> collectDataDialogViewModelProvider, Func<DialogResult, ServerId[], ImportCollectedDataClientTask> taskProvider, ICollectDataFacade collectDataFacade, IProgressService progressService, IClientJobScheduler jobScheduler)
        {
            this.viewService = viewService;
            this.collectDataDialogViewModelProvider = collectDataDialogViewModelProvider;
            this.taskProvider = taskProvider;
            this.collectDataFacade = collectDataFacade;
            this.progressService = progressService;
            this.jobScheduler = jobScheduler;
        }

        /// <summary>
        /// Retrieves and saves information from devices
        /// </summary>
        /// <param name="collectDataDeviceModels">Devices that the service should collect data from</param>
        /// <param name="owner">ViewModel this process belongs to</param>
        /// <returns></returns>
        public Task GetAndSaveDataAsync(IReadOnlyList<CollectDataDeviceModel> collectDataDeviceModels, IViewModelBase owner)
        {
            var collectDataSupport = GetCollectDataSupport(collectDataDeviceModels);
            // Only the ids are needed from here on, because the API modes matter only for choosing
            // which presets the dialog offers.
            var devices = collectDataDeviceModels.Select(x => x.Id).ToList();

            if (!ShowDialog(owner, collectDataSupport, out var result))
            {
                // Without confirmation the caller gets a finished task and nothing is registered
                // or started.
                return Task.CompletedTask;
            }

            return CollectDataAsync(devices, result, owner);
        }

        /// <summary>
        /// Gets the collect data support of the devices
        /// </summary>
        /// <param name="collectDataDeviceModels">the collect data device models</param>
        private CollectDataSupport GetCollectDataSupport(IReadOnlyList<CollectDataDeviceModel> collectDataDeviceModels)
        {
            // Starts from None and ORs in one flag per device. For example, one Vapix and two
            // VapixWop devices give Vapix | VapixWop, while an empty list stays None. API modes
            // other than these two add nothing.
            var supports = CollectDataSupport.None;
            foreach (var collectDataDeviceModel in collectDataDeviceModels)
            {
                if (collectDataDeviceModel.ApiMode == ApiModeDto.Vapix)
                {
                    supports |= CollectDataSupport.Vapix;
                }

                if (collectDataDeviceModel.ApiMode == ApiModeDto.VapixWop)
                {
                    supports |= CollectDataSupport.VapixWop;
                }
            }

            return supports;
        }
        private Task CollectDataAsync(IReadOnlyList<IdDto> devices, DialogResult parameters, IViewModelBase owner)
        {
            return progressService.ShowProgressWithTelemetryAsync(owner, async (model, progressCt) =>
            {
                model.Title = Resources.CollectDataDialogTitle;
                model.Message = Resources.CollectDeviceDataDialog_Collecting;
                model.AddErrorMessage<CommunicationException>(Resources.CollectDeviceDataDialog_Failed);

                // Grouping by ServerId yields each server once; for example, devices on servers A,
                // A and B give [A, B].
                var importToClientTask = taskProvider(parameters, devices.GroupBy(d => d.ServerId).Select(g => (ServerId)g.Key).ToArray());

                try
                {
                    // The task is registered before the start request, so the id passed to the
                    // facade already belongs to a task the scheduler knows.
                    jobScheduler.RegisterClientTask(importToClientTask);

                    // The path and mode chosen in the dialog are passed on as they are.
                    var requestDto = new CollectDataRequestDto(parameters.CollectPath, parameters.ChosenCollectDataMode);

                    await collectDataFacade.StartCollectDataJobAsync(devices, importToClientTask.TaskId, requestDto, progressCt);
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    // If the job fails to start with a non-fatal error, the task is removed again
                    // so it is not left registered for a job that never began. Rethrowing then
                    // hands the error to the progress service, where CommunicationException was
                    // given the failure message above.
                    jobScheduler.UnRegisterClientTask(importToClientTask);

                    throw;
                }
            }, UserInteractionTelemetryResources.InitiatingDataCollection);
        }

        /// <summary>
        /// Returns false with a null result unless the dialog is confirmed; a null dialog outcome
        /// counts as not confirmed, because only == true passes.
        /// </summary>
        private bool ShowDialog(IViewModelBase owner, CollectDataSupport collectDataSupport, out DialogResult result)
        {
            var viewModel = collectDataDialogViewModelProvider();
            viewModel.FilterPresets(collectDataSupport);

            if (viewService.ShowDialog<CollectDataDialog>(owner, viewModel) == true)
            {
                // The values are read from the view model after the dialog closes; DialogResult
                // rejects a null folder, file name, ending or path.
                result = new DialogResult(viewModel.FolderPath, viewModel.FileName, viewModel.ChosenFileEnding, viewModel.ChosenCollectPath,
                    viewModel.OpenFolder, viewModel.ChosenCollectDataMode);
                return true;
            }

            result = null;
            return false;
        }


    }
}

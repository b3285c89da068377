/*
 * Wraps the server's IO-port operations so that most of them run inside a progress display with
 * telemetry. Each progress-wrapped method sets the title, message and failure text on the progress
 * model, then calls the IO facade with the cancellation token the progress service supplies. Port
 * and device models are converted to DTOs before they are sent, and returned port data is
 * converted back to models, using IOPortConverter. GetIOPortsNoProgressAsync is the one method
 * that skips the progress display: it logs communication failures and returns null for them
 * instead.
 */
using Client.Configuration.Devices.IO;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Telemetering;
using Client.Configuration.IO.Data;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.IO;

internal class IOPorts : IIOPorts
{
    /// <summary>
    /// Runs each operation and hands it a progress model to fill in and a cancellation token,
    /// tagging the run with a telemetry entry.
    /// </summary>
    private readonly IProgressService progressService;
    private readonly IIOFacade       ioFacade;

    public IOPorts(IProgressService progressService, IIOFacade ioFacade)
    {
        this.progressService = progressService;
        this.ioFacade        = ioFacade;
    }

    #region IIOPorts Members
    /// <summary>
    /// For callers that own a Window; specificPorts is passed to the facade unchanged, and the
    /// nullable result is whatever the progress service returns.
    /// </summary>
    public async Task<IList<IOPortModel>?> GetIOPortsAsync(Window owner, ServerId serverId, IList<Int32>? specificPorts)
    {
        Parameter.RequiresNotNull(owner);

        return await progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_GetAll;
                // Registers the text shown for a failure of type Exception, before the server call
                // starts.
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_GetAll);

                // The server id is cast to its DTO form before it crosses to the facade, and the
                // raw port data is turned into models on the way back.
                return IOPortConverter.ConvertToModelList(await ioFacade.GetPortsDataAsync((ServerIdDto)serverId, specificPorts, ct));
            }, 
            UserInteractionTelemetryResources.RetrievingIoPorts);
    }
    /// <summary>
    /// Same operation as the Window overload, for callers whose owner is a view model.
    /// </summary>
    public async Task<IList<IOPortModel>?> GetIOPortsAsync(IViewModelBase owner, ServerId serverId, IList<Int32>? specificPorts)
    {
        Parameter.RequiresNotNull(owner);

        return await progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_GetAll;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_GetAll);

                return IOPortConverter.ConvertToModelList(await ioFacade.GetPortsDataAsync((ServerIdDto)serverId, specificPorts, ct));
            }, 
            UserInteractionTelemetryResources.RetrievingIoPorts);
    }

    /// <summary>
    /// Gets ports without showing progress. Communication failures are logged and yield null.
    /// </summary>
    public async Task<IList<IOPortModel>?> GetIOPortsNoProgressAsync(ServerId serverId, IList<Int32>? specificPorts)
    {
        // Only CommunicationException is caught, so any other exception still reaches the caller.
        try
        {
            // With no progress display there is no cancellation source, so CancellationToken.None
            // is passed.
            return IOPortConverter.ConvertToModelList(await ioFacade.GetPortsDataAsync((ServerIdDto)serverId, specificPorts, CancellationToken.None));
        }
        catch (System.ServiceModel.CommunicationException ex)
        {
            Telvonex.Core.Logging.Log.Warn("Failed to get IO ports: {0}", ex);
            return null;
        }
    }

    /// <summary>
    /// The method is not async, so a port without an Id throws ArgumentException directly to the
    /// caller, before any progress display or server call. No port is disabled in that case.
    /// </summary>
    public Task DisablePortsAsync(Window owner, ServerId serverId, IList<IOPortModel> ports)
    {
        Parameter.RequiresNotNull(owner);

        List<IdDto> portsToDisable = new();
        foreach (IOPortModel port in ports)
        {
            if (!port.Id.HasValue)
            {
                throw new ArgumentException("One of the ports has port.Id set to null", "ports");
            }

            // Each IdDto pairs the server Guid with a port Id, so ports with Ids 3 and 5 give two
            // IdDtos carrying the same server Guid.
            portsToDisable.Add(new IdDto((Guid)serverId, port.Id.Value));
        }

        return progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Remove;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Remove);

                await ioFacade.DisablePortsAsync(portsToDisable, ct);
            }, 
            UserInteractionTelemetryResources.RemovingIoPorts);
    }

    public Task UpdateAsync(Window owner, ServerId serverId, IList<IOPortModel> ports)
    {
        Parameter.RequiresNotNull(owner);
        Parameter.RequiresNotNull(owner);

        return progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Update;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Update);

                // Unlike DisablePortsAsync, the ports are converted inside the progress operation
                // rather than before it starts.
                await ioFacade.UpdateAsync((ServerIdDto)serverId, IOPortConverter.ConvertToDtoList(ports), ct);
            }, 
            UserInteractionTelemetryResources.UpdatingIoPortsSettings);
    }

    public Task ReloadDevicePortsAsync(Window owner, ServerId serverId, IList<IOPortDeviceModel> devices)
    {
        Parameter.RequiresNotNull(owner);

        return this.progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Update;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Update);

                // Each device is converted together with the server id, so every DTO carries the
                // server it belongs to.
                List<IOPortDeviceDto> devicesDtoList = devices.Select(deviceDo => IOPortConverter.ConvertToDto(deviceDo, serverId)).ToList();

                await ioFacade.ReloadAsync(devicesDtoList, ct);
            },
            UserInteractionTelemetryResources.UpdatingIoPortsSettings);
    }

    public Task<bool> SetStateAsync(IViewModelBase owner, ServerId serverId, int portId, IOState newState)
    {
        Parameter.RequiresNotNull(owner);

        return this.progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_SetState;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_SetState);

                await ioFacade.SetOutputStateAsync(new IdDto((Guid)serverId, portId), (IOStateDto)newState, ct);
                // True is returned only once the facade call has completed.
                return true;
            },
            UserInteractionTelemetryResources.SettingIoPortState);
    }
    #endregion
}

/*
 * Runs I/O port operations for one server through the injected I/O facade and turns each returned
 * port list DTO into a list of port DOs. Every method that takes a Window validates it, then runs
 * its facade call inside the progress service, first setting a title, a message and an error text
 * for any Exception. GetIOPortsNoProgressAsync makes the same fetch without a dialog or
 * cancellation. The two injected services are the only state the methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Client.Configuration.Devices.IO.Data;
using Client.Properties;
using WindowsClientApi;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using Telvonex.Core.Logging;
using WindowsClientApi.DeviceHandling.IO;

namespace Client.Configuration.Devices.IO
{
    class IOPorts : IIOPorts
    {
        private readonly IProgressService progressService;
        private readonly WindowsClientApi.DeviceHandling.IO.IIOFacade ioFacade;

        public IOPorts(IProgressService progressService, IIOFacade ioFacade)
        {
            this.progressService = progressService;
            this.ioFacade = ioFacade;
        }

        /// <summary>
        /// The fetch runs inside the progress call, and the token the progress service supplies is
        /// passed on to the facade; specificPorts goes to the facade unchanged.
        /// </summary>
        public Task<IList<IOPortDO>> GetIOPortsAsync(Window owner, ServerId serverId, IList<int> specificPorts)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_GetAll;
                // The error text is registered before the await, so it is already set if the fetch
                // throws.
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_GetAll);
                IOPortListDataDto ports = await ioFacade.GetPortsDataAsync((ServerIdDto)serverId, specificPorts, ct);
                return ports.ConvertToDOList();
            });
        }

        /// <summary>
        /// No dialog, and the token is CancellationToken.None, so this fetch cannot be cancelled
        /// from here. Only a CommunicationException is caught: it is logged as a warning and null
        /// is returned, so callers must treat null as failure. Any other exception reaches the
        /// caller.
        /// </summary>
        public async Task<IList<IOPortDO>> GetIOPortsNoProgressAsync(ServerId serverId, IList<int> specificPorts)
        {
            try
            {
                IOPortListDataDto ports = await ioFacade.GetPortsDataAsync((ServerIdDto)serverId, specificPorts, System.Threading.CancellationToken.None);
                return ports.ConvertToDOList();
            }
            catch (CommunicationException)
            {
                Log.Warn("Failed to get IO ports");
                return null;
            }
        }

        /// <summary>
        /// The id list is built before the progress call. A port with no Id therefore throws
        /// ArgumentException at once, before any dialog is shown and before any port is sent for
        /// disabling. The server's updated port list is returned.
        /// </summary>
        public Task<IList<IOPortDO>> DisablePortsAsync(Window owner, ServerId serverId, IList<IOPortDO> ports)
        {
            Parameter.RequiresNotNull(owner);
            List<IdDto> portsToDisable = new List<IdDto>();
            foreach (var port in ports)
            {
                if (!(port.Id.HasValue))
                {
                    throw new ArgumentException("One of the ports has port.Id set to null", "ports");
                }
                // Each id pairs the server's Guid with the port number; for example, ports with
                // Ids 3 and 5 give two IdDtos that share the same server Guid.
                portsToDisable.Add(new IdDto((Guid)serverId, port.Id.Value));
            }

            return progressService.ShowProgressAsync(owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Remove;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Remove);
                IOPortListDataDto updatedPorts = await ioFacade.DisablePortsAsync(portsToDisable, ct);
                return updatedPorts.ConvertToDOList();
            });
        }

        /// <summary>
        /// The ports are converted to DTOs inside the lambda, so a conversion failure happens while
        /// the progress dialog is showing and is reported through the registered error text.
        /// </summary>
        public Task<IList<IOPortDO>> UpdateAsync(Window owner, ServerId serverId, IList<IOPortDO> ports)
        {
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner,
            async (model,ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Update;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Update);
                IOPortListDataDto updatedPorts = await ioFacade.UpdateAsync((ServerIdDto)serverId, ports.ConvertToDtoList(), ct);
                return updatedPorts.ConvertToDOList();
            });
        }

        /// <summary>
        /// Uses the same message and error texts as UpdateAsync. Each device is converted with
        /// serverId, so all devices in the call are sent under the one server.
        /// </summary>
        public Task<IList<IOPortDO>> ReloadDevicePortsAsync(Window owner, ServerId serverId, IList<IOPortDeviceDO> devices)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner,
            async (model, ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_Update;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_Update);

                // ToList creates all the device DTOs before the reload call starts.
                var devicesDo = devices.Select((deviceDo) =>
                {
                    return deviceDo.ConvertToDto(serverId);
                }).ToList();

                IOPortListDataDto updatedPorts = await ioFacade.ReloadAsync(devicesDo, ct);
                return updatedPorts.ConvertToDOList();
            });
        }


        /// <summary>
        /// The facade call returns no value that is used here; the task yields true once
        /// SetOutputStateAsync completes without throwing.
        /// </summary>
        public Task<bool> SetStateAsync(Window owner, ServerId serverId, int portId, IOStateDto newState)
        {
            Parameter.RequiresNotNull(owner);
            return progressService.ShowProgressAsync(owner,
            async (model,ct) =>
            {
                model.Title = Resources.IOPorts_Title;
                model.Message = Resources.IOPorts_SetState;
                model.AddErrorMessage<Exception>(Resources.IOPorts_Failed_SetState);
                // The port is identified by the server's Guid together with portId, the same way
                // DisablePortsAsync identifies its ports.
                await ioFacade.SetOutputStateAsync(new WindowsClientApi.Common.IdDto((Guid)serverId, portId), newState, ct);
                return true;
            });
        }
    }
}

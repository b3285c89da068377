/*
 * Narrows device view models to those that can hold applications, and splits per-device
 * application results by success. The async method asks the device filter service for connectable
 * devices and sends all their ids in one call to the application facade. It then pairs each
 * capability that reports application support with its view model, matching on both Id and
 * ServerId. The two synchronous methods split DeviceAcapsDto lists on ResultCode.Success, so each
 * input item lands in exactly one of their results.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Management.Acap.Private
{
    /// <summary>
    /// Service to handle the filtering of devices
    /// </summary>
    internal class DeviceApplicationFilterService : IDeviceApplicationFilterService
    {
        private readonly IAcapFacade acapFacade;
        private readonly IDeviceFilterService deviceFilterService;

        public DeviceApplicationFilterService(IAcapFacade acapFacade,
                                              IDeviceFilterService deviceFilterService)
        {
            Parameter.RequiresNotNull(acapFacade, nameof(acapFacade));

            this.acapFacade = acapFacade;
            this.deviceFilterService = deviceFilterService;
        }

        /// <summary>
        /// Get all devices which support vApp and their corresponding capability
        /// </summary>
        public async Task<IDictionary<DeviceViewModel, AcapCapabilityDto>> GetApplicationCompatibleDevicesWithCapabilitiesAsync(IReadOnlyList<DeviceViewModel> devices, CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices, nameof(devices));

            // Only devices that pass the connectable filter are queried, so devices outside it
            // never get a capability entry and are left out of the result.
            var conntactableDevices = deviceFilterService.GetConnectableVapixOrVapixWopDevices(devices);
            var ids = conntactableDevices.Select(d => d.DeviceId).ToList();
            var capabilities = await acapFacade.TryGetApplicationCapabilityAsync(ids, ct);

            var result = new Dictionary<DeviceViewModel, AcapCapabilityDto>();
            // Capabilities whose SupportsAcaps is false are dropped, so the dictionary keys are
            // just the devices that can take applications.
            foreach (var capability in capabilities.Where(item => item.SupportsAcaps))
            {
                // Single throws if no connectable device, or more than one, has the same Id and
                // ServerId as the capability. Add also throws if two capabilities resolve to the
                // same view model.
                var viewModel = conntactableDevices.Single(device => IsSameDevice(device.DeviceId, capability.DeviceId));
                result.Add(viewModel, capability);
            }

            return result;
        }

        /// <summary>
        /// Get devices from the input that can be connected
        /// </summary>
        public IReadOnlyList<DeviceAcapsDto> GetConnectableDevices(IReadOnlyList<DeviceAcapsDto> devices)
        {
            // Success is the only code counted as connectable; the method below keeps the exact
            // complement.
            return devices.Where(device => device.ResultCode == ResultCode.Success).ToList();
        }

        /// <summary>
        /// Get devices from the input that can't be connected
        /// </summary>
        public IReadOnlyList<DeviceAcapsDto> GetNotConnectableDevices(IReadOnlyList<DeviceAcapsDto> devices)
        {
            return devices.Where(device => device.ResultCode != ResultCode.Success).ToList();
        }

        private static bool IsSameDevice(IdDto first, IdDto second)
        {
            // A device is identified by the pair, so the same Id on two different servers counts
            // as two devices.
            return first.Id == second.Id && first.ServerId == second.ServerId;
        }
    }
}

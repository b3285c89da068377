/*
 * Caches, for one server at a time, the camera cache and a list of auxiliary devices, so license
 * handling can look devices up by identifier. RefreshAsync must run before HasDevices or
 * GetDevice, which throw InvalidOperationException until the refreshed flag is set. RefreshAsync
 * takes the camera cache from the cache service, loads aux devices through the device facade and
 * converts them to license Device objects. Lookups check cameras first and fall back to the aux
 * list. The lock guards the refreshed flag and the HasDevices check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using CA.Core;
using Client.Common.Cache;
using Client.Common.LicenseHandling;
using WindowsClientApi.DeviceHandling.Devices;
using ICameraCache = Client.Common.ICameraCache;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.GeneralTab.LicenseHandling.Private
{
    [SingleInstance]
    public class LicenseSimpleDeviceCache : ILicenseSimpleDeviceCache
    {
        private readonly object syncObject = new object();
        private readonly ICacheService cacheService;
        private readonly IDeviceFacade deviceFacade;
        private ICameraCache cameraCache;
        /// <summary>
        /// Starts empty and is reset to empty after a caught failure, so the aux list is never
        /// null.
        /// </summary>
        private IEnumerable<Common.LicenseHandling.Device> cachedAuxDevices = new List<Common.LicenseHandling.Device>();
        private bool hasBeenRefreshed;

        public LicenseSimpleDeviceCache(ICacheService cacheService, IDeviceFacade deviceFacade)
        {
            this.cacheService = cacheService;
            this.deviceFacade = deviceFacade;
        }

        public bool HasDevices
        {
            get
            {
                lock (syncObject)
                {
                    ValidateInitialized();

                    return
                        cameraCache.List.Any() ||
                        cachedAuxDevices.Any();
                }
            }
        }

        public async Task RefreshAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                cameraCache = cacheService.GetCache<ICameraCache>(serverId);
                var auxDevices = await deviceFacade.GetAllAuxDevicesAsync((ServerIdDto)serverId, ct);
                // ToList materializes the converted devices once, so later lookups do not re-run
                // the projection.
                cachedAuxDevices = auxDevices
                    .Select(d => new Common.LicenseHandling.Device(d.MacAddress, d.Name))
                    .ToList();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to get aux devices, {0}", ex);
                cachedAuxDevices = new List<Common.LicenseHandling.Device>();
            }

            // Reached after both a successful load and a caught non-fatal failure, so callers are
            // unblocked either way.
            lock (syncObject)
            {
                hasBeenRefreshed = true;
            }
        }

        public IList<Common.LicenseHandling.Device> GetDevice(string deviceIdentifier)
        {
            ValidateInitialized();

            var cameraModels = cameraCache.List.Where(c => c.Device.MacAddress == deviceIdentifier).ToList();
            // Camera matches win: aux devices with the same identifier are not returned when any
            // camera matches.
            if (cameraModels.Any())
            {
                // Each matching camera becomes a Device with the searched identifier and that
                // camera's name, sorted by name.
                return cameraModels.Select(d => new Common.LicenseHandling.Device(deviceIdentifier, d.Name)).OrderBy(d => d.Name).ToList();
            }

            // Yields an empty list when neither cameras nor aux devices match.
            var auxDevices = cachedAuxDevices.Where(d => d.Identifier == deviceIdentifier);
            return auxDevices.OrderBy(d => d.Name).ToList();
        }

        private void ValidateInitialized()
        {
            if (!hasBeenRefreshed)
                throw new InvalidOperationException("You need to call RefreshAsync first.");
        }
    }
}

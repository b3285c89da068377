/*
 * Suggests default names for devices found during discovery on one server. Names are kept distinct
 * from camera names already cached for that server and from names this service handed out before.
 * Image-source devices are named from their URI and video files from their file name. Other
 * devices are named after their upper-cased model, with an index added when the model text already
 * appears, and each chosen name is remembered per address and port. A view-area name, when
 * present, is formatted into the final result, and name selection runs under a lock so concurrent
 * calls are handled one at a time.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Net;
using CA.Core.Extensions.System;
using CA.Core.Properties;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    public class DeviceDefaultNameService : IDeviceDefaultNameService
    {
        private readonly ServerId serverId;
        private readonly ICameraCacheService cameraCacheService;
        /// <summary>
        /// Maps "address:port" to the name given. Entries marked temporary, used for devices
        /// without a model, are not reused on later requests.
        /// </summary>
        private readonly ConcurrentDictionary<string, DiscoveredDeviceName> discoveredDeviceNames = new ConcurrentDictionary<string, DiscoveredDeviceName>();
        private readonly object deviceNamesLockObject = new object();

        public DeviceDefaultNameService(ServerId serverId, ICameraCacheService cameraCacheService)
        {
            this.serverId = serverId;
            this.cameraCacheService = cameraCacheService;
        }

        public string GetDefaultName(DiscoveredDevice discoveredDevice)
        {
            if (discoveredDevice.ApiMode == ApiMode.ImageSource)
            {
                return GetDefaultMediaUriDeviceName(discoveredDevice);
            }

            if (discoveredDevice.ApiMode == ApiMode.VideoFile)
            {
                return
                    Path.GetFileNameWithoutExtension(discoveredDevice.DeviceConnection.CustomAddress);
            }

            string name;
            string model = discoveredDevice.Model;
            string viewAreaName = discoveredDevice.VideoViewName;
            // This address:port string keys the remembered names, so a device asked about again
            // gets the same base name.
            string socketAddress = discoveredDevice.DeviceConnection.MainAddress + ":" + discoveredDevice.DeviceConnection.MainPort;

            lock (deviceNamesLockObject)
            {
                if (!TryGetDeviceNameFromSocketAddress(socketAddress, out name))
                {
                    if (string.IsNullOrEmpty(model))
                    {
                        // A device with no model that reports an error gets an empty name, and
                        // nothing is remembered for it.
                        if (discoveredDevice.ErrorStatusDto.HasError)
                        {
                            return string.Empty;
                        }

                        // Devices without a model get the localized no-model default in upper
                        // case, recorded as temporary.
                        name = GetUniqueName(socketAddress, Properties.Resources.DefaultNameForDevicesWithNoModelName.ToUpperInvariant(), viewAreaName, true);
                    }
                    else
                    {
                        name = GetUniqueName(socketAddress, model.ToUpperInvariant(), viewAreaName);
                    }
                }
            }

            // The view-area name is added after the lookup, so the remembered name is the base
            // without it.
            if (!string.IsNullOrEmpty(viewAreaName))
            {
                name = ResourcesExtension.FormatUI(Properties.Resources.SetupWizard_DefaultViewAreaName, new object[] { name, viewAreaName });
            }

            return name;
        }

        public string GetIndexedName(string model, string viewAreaName, ICollection<string> existingDeviceNames)
        {
            var indexCounter = 2;
            var name = model;

            // The model is returned unchanged when no discovered name and no existing name
            // contains it as a substring.
            if (!discoveredDeviceNames.Any(dc => dc.Value.Name.Contains(name)) &&
                !existingDeviceNames.Any(ec => ec.Contains(name)))
            {
                return name;
            }

            // It is also returned when only existing names contain the model without any equalling
            // it, no discovered name contains it, and there is no view area. Example: model "AXIS"
            // with an existing camera "AXIS Lobby".
            if (!discoveredDeviceNames.Any(dc => dc.Value.Name.Contains(name)) &&
                !existingDeviceNames.Any(ec => ec.Equals(name)) &&
                string.IsNullOrEmpty(viewAreaName))
            {
                return name;
            }

            // Otherwise indices are tried from 2 upward with the localized default-device-name
            // format. The first candidate that equals no discovered name and is contained in no
            // existing name is taken, and the flag set then ends the loop.
            var nameIsUsed = false;
            do
            {
                var newName = ResourcesExtension.FormatUI(Properties.Resources.SetupWizard_DefaultDeviceName, new object[] { model, indexCounter });
                if (!discoveredDeviceNames.Any(dc => dc.Value.Name == newName) && !existingDeviceNames.Any(ec => ec.Contains(newName)))
                {
                    nameIsUsed = true;
                    name = newName;
                }

                indexCounter++;
            } while (nameIsUsed == false);

            return name;
        }

        private static string GetDefaultMediaUriDeviceName(DiscoveredDevice discoveredDevice)
        {
            try
            {
                // The URI is built from the address with the device's port applied, and its
                // absolute form becomes the name.
                var builder = new UriBuilder(discoveredDevice.DeviceConnection.MainAddress) { Port = discoveredDevice.DeviceConnection.MainPort };
                return builder.Uri.AbsoluteUri;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // It cannot fail unless it's a completely invalid path. If so just fallback on a simple format.
                return discoveredDevice.DeviceConnection.MainAddress + ":" + discoveredDevice.DeviceConnection.MainPort;
            }
        }

        private string GetUniqueName(string socketAddress, string model, string viewAreaName, bool isTemporary = false)
        {
            string name;
            var existingDeviceNames = GetExistingDeviceNames();

            // The indexed path is only taken when the model text appears inside some existing or
            // discovered name; otherwise the bare model is used.
            if (existingDeviceNames.Any(ec => ec.Contains(model)) || discoveredDeviceNames.Any(dc => dc.Value.Name.Contains(model)))
            {
                name = GetIndexedName(model, viewAreaName, existingDeviceNames);
            }
            else
            {
                name = model;
            }

            // TryAdd keeps any entry already stored for this address.
            discoveredDeviceNames.TryAdd(socketAddress, new DiscoveredDeviceName(name, isTemporary));

            return name;
        }

        private List<string> GetExistingDeviceNames()
        {
            // Only cameras belonging to this service's server count as taken names.
            return cameraCacheService.CameraList.Where(c => c.ServerId == serverId)
                .Select(camera => camera.Name).ToList();
        }

        private bool TryGetDeviceNameFromSocketAddress(string socketAddress, out string name)
        {
            name = null;

            if (!discoveredDeviceNames.ContainsKey(socketAddress))
            {
                return false;
            }

            var discoveredDeviceName = discoveredDeviceNames[socketAddress];

            // Temporary entries report failure, so the caller chooses a name again.
            if (discoveredDeviceName.IsTemporary)
            {
                return false;
            }

            name = discoveredDeviceName.Name;

            return true;
        }
    }
}

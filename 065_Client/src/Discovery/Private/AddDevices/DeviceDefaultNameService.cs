/*
 * Suggests default names for discovered devices on one server. A name starts from the upper-cased
 * model and is made unique against cameras cached for that server and names handed out earlier.
 * Each base name is remembered by address:port, so asking again for the same device returns the
 * same name. The view area name is formatted onto it on every call.
 */
using CA.Core.Properties;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.Cameras;
using Client.Properties;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Client.Discovery.Private.AddDevices
{
    public class DeviceDefaultNameService : IDeviceDefaultNameService
    {
        private readonly ServerId _serverId;
        private readonly ICameraCacheService _cameraCacheService;
        /// <summary>
        /// Maps address:port to the base name given to that device. It is only added to, and is
        /// also searched by value to avoid clashes.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _discoveredCameraNames = new ConcurrentDictionary<string, string>();

        private readonly object _deviceNamesLockObject = new object();

        public DeviceDefaultNameService(ServerId serverId, ICameraCacheService cameraCacheService)
        {
            _serverId = serverId;
            _cameraCacheService = cameraCacheService;
        }

        public string GetDefaultName(DiscoveredDevice discoveredDevice)
        {
            string defaultName;
            
            string model = discoveredDevice.Model;
            string viewAreaName = discoveredDevice.VideoViewName;
            string socketAddress = discoveredDevice.CommunicationAddress + ":" + discoveredDevice.HttpPort;

            // The lock makes the lookup, the uniqueness check and the TryAdd one step, so two
            // devices of the same model named at once cannot both get the bare model name.
            lock (_deviceNamesLockObject)
            {
                if (!TryGetCameraNameFromSocketAddress(socketAddress, out defaultName))
                {
                    // A device with no model gets an empty base name. That name is not remembered,
                    // so it is worked out again on the next call.
                    defaultName = string.IsNullOrEmpty(model) ? string.Empty : GetUniqueName(socketAddress, model.ToUpperInvariant(), viewAreaName);
                }
            }

            // The view area is applied after the stored lookup, so the remembered name stays the
            // plain base name.
            if (!string.IsNullOrEmpty(viewAreaName))
            {
                defaultName = Resources.SetupWizard_DefaultViewAreaName.FormatUI(defaultName, viewAreaName);
            }

            return defaultName;
        }

        /// <summary>
        /// Returns the model unchanged when no known name contains it, or when no existing name
        /// equals it exactly and no view area is given. Otherwise it formats the model with index
        /// 2, 3 and so on until a result is unused. The loop checks remembered names for equality
        /// and existing names for containment.
        /// </summary>
        public string GetIndexedName(string model, string viewAreaName, ICollection<string> existingCameraNames)
        {
            int index = 2;
            string name = model;

            if (!_discoveredCameraNames.Any(dc => dc.Value.Contains(name)) && !existingCameraNames.Any(ec => ec.Contains(name)))
            {
                return name;
            }

            if (!_discoveredCameraNames.Any(dc => dc.Value.Contains(name)) && !existingCameraNames.Any(ec => ec.Equals(name)) && string.IsNullOrEmpty(viewAreaName))
            {
                return name;
            }

            bool isUnique = false;
            do
            {
                string newName = Resources.SetupWizard_DefaultCameraName.FormatUI(model, index);
                if (!_discoveredCameraNames.Any(dc => dc.Value == newName) && !existingCameraNames.Any(ec => ec.Contains(newName)))
                {
                    isUnique = true;
                    name = newName;
                }

                index++;
            } while (!isUnique);

            return name;
        }

        private string GetUniqueName(string socketAddress, string model, string viewAreaName)
        {
            string name;
            List<string> existingCameraNames = GetExistingDeviceNames();

            // Matching is by substring: an existing "P1435 Front" counts as a clash for model
            // "P1435" and sends it to indexing.
            if (existingCameraNames.Any(ec => ec.Contains(model)) || _discoveredCameraNames.Any(dc => dc.Value.Contains(model)))
            {
                name = GetIndexedName(model, viewAreaName, existingCameraNames);
            }
            else
            {
                name = model;
            }

            // TryAdd keeps any earlier entry, but under the lock the lookup above has already
            // shown that this key is new.
            _discoveredCameraNames.TryAdd(socketAddress, name);
            return name;
        }

        private List<string> GetExistingDeviceNames()
        {
            // Only cameras whose ServerId equals this service's server are compared, so the same
            // name may exist on other servers.
            return _cameraCacheService.CameraList.Where(c => c.ServerId == _serverId).Select(camera => camera.Name).ToList();
        }

        private bool TryGetCameraNameFromSocketAddress(string socketAddress, out string name)
        {
            name = null;

            if (!_discoveredCameraNames.ContainsKey(socketAddress))
            {
                return false;
            }

            name = _discoveredCameraNames[socketAddress];
            return true;
        }
    }
}

/*
 * Assigns default display names to discovered cameras, keyed by the socket address formed from IP
 * and port. The first name given to an address is cached in discoveredCameraNames, so repeated
 * calls for the same camera return the same base name. A new name is the upper-cased model, or an
 * indexed variant from GetIndexedName when that model already appears among existing cameras, read
 * from the camera cache on the UI thread, or among earlier discovered names. A view area name,
 * when given, is formatted onto the result after caching.
 */
using Client.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Process;
using Client.Properties;
using System.Linq;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class CameraDefaultNameService : ICameraDefaultNameService
    {
        private readonly ICameraCache cameraCache;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Maps socket address to the base name handed out, without any view-area suffix.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> discoveredCameraNames = new ConcurrentDictionary<string, string>();
        private readonly object cameraNamesLockObject = new object();

        public CameraDefaultNameService(ICameraCache cameraCache, IDispatcherService dispatcherService)
        {
            this.cameraCache = cameraCache;
            this.dispatcherService = dispatcherService;
        }

        public string GetDefaultName(string ipAddress, int port, string model, string viewAreaName = "")
        {
            string result;
            var socketAddress = ipAddress + ":" + port;
            
            // The lock makes the lookup and the later TryAdd in GetUniqueName one step, so two
            // calls for the same address cannot both create a name.
            lock (cameraNamesLockObject)
            {                
                if (!TryGetCameraNameFromSocketAddress(socketAddress, out result))
                {
                    // An empty or null model yields an empty name, which is not cached, so a later
                    // call with a model can still name that address.
                    result = string.IsNullOrEmpty(model) ? string.Empty : GetUniqueName(socketAddress, model.ToUpperInvariant(), viewAreaName);
                }
            }

            // Applied on every call, including cached hits, because the cache holds only the base
            // name.
            if (!string.IsNullOrEmpty(viewAreaName))
            {
                result = Resources.SetupWizard_DefaultViewAreaName.FormatUI(result, viewAreaName);
            }            

            return result;
        }

        public string GetIndexedName(string model, string viewAreaName, ICollection<string> existingCameraNames)
        {
            // Indexed names start at 2, the bare model being the implied first.
            var i = 2;
            var name = model;
            // The bare model is returned when no discovered or existing name contains it as a
            // substring.
            if (!discoveredCameraNames.Any(dc => dc.Value.Contains(name)) &&
                !existingCameraNames.Any(ec => ec.Contains(name)))
            {
                return name;
            }

            // A looser second chance: existing names are compared for equality instead of
            // containment, and only when there is no view area name.
            if (!discoveredCameraNames.Any(dc => dc.Value.Contains(name)) &&
                !existingCameraNames.Any(ec => ec.Equals(name)) &&
                string.IsNullOrEmpty(viewAreaName))
            {
                return name;
            }

            var isUnique = false;
            do
            {
                var newName = Resources.SetupWizard_DefaultCameraName.FormatUI(model, i);
                // Discovered names must differ exactly from the candidate, while existing names
                // must not contain it; the first index that passes both wins.
                if (!discoveredCameraNames.Any(dc => dc.Value == newName) &&
                    !existingCameraNames.Any(ec => ec.Contains(newName)))
                {
                    isUnique = true;
                    name = newName;
                }
                i++;

            }
            while (!isUnique);
            return name;
        }

        private string GetUniqueName(string socketAddress, string model, string viewAreaName)
        {
            string name;
            var existingCameraNames = GetExistingCameraNames();

            // Substring match, so a model that appears inside any longer camera name also triggers
            // indexing.
            if (existingCameraNames.Any(ec => ec.Contains(model))
                || discoveredCameraNames.Any(dc => dc.Value.Contains(model)))
            {
                name = GetIndexedName(model, viewAreaName, existingCameraNames);
            }
            else
            {
                name = model;
            }

            // Records the chosen name so later calls for this address take the cached branch.
            discoveredCameraNames.TryAdd(socketAddress, name);
            return name;
        }

        private List<string> GetExistingCameraNames()
        {
            // Reads the camera cache on the UI thread through the dispatcher and copies the names
            // into a list; it runs while the name lock is held.
            return dispatcherService.DispatchOnUIThread(() => cameraCache.List.Select(camera => camera.Name).ToList());
        }

        private bool TryGetCameraNameFromSocketAddress(string socketAddress, out string name)
        {
            name = null;
            // Reached from GetDefaultName under the lock, so the entry cannot vanish between
            // ContainsKey and the indexer.
            if (!discoveredCameraNames.ContainsKey(socketAddress)) return false;
            name = discoveredCameraNames[socketAddress];
            return true;
        }
    }
}

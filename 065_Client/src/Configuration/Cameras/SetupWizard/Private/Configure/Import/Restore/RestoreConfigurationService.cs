/*
 * Remembers a camera's wizard settings (display name, recording type and retention time text),
 * keyed by the device identifier, so they can be written back onto a camera object later. Store
 * creates or updates the entry for a camera, and Restore copies the values back and then removes
 * the entry. A stored set is therefore applied at most once, and calling Restore with no earlier
 * Store changes nothing. Both methods lock the dictionary, so calls from different threads run one
 * after another.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using WindowsClientApi.Video.CameraInstallation;
using Client.Common.Cameras;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.Restore
{
    [SingleInstance]
    class RestoreConfigurationService : IRestoreConfigurationService
    {
        /// <summary>
        /// Keyed by camera.Camera.DeviceIdentifier. This dictionary is also the lock object for
        /// Store and Restore.
        /// </summary>
        private readonly IDictionary<Guid, StoredCameraValues> cachedValues = new Dictionary<Guid, StoredCameraValues>();

        public void Store(IConfigureDiscoveredCamera camera)
        {
            lock (cachedValues)
            {
                StoredCameraValues values;
                // Reusing an existing entry means a second Store for the same device overwrites
                // the earlier values instead of adding a duplicate key.
                if (cachedValues.ContainsKey(camera.Camera.DeviceIdentifier))
                {
                    values = cachedValues[camera.Camera.DeviceIdentifier];
                }
                else
                {
                    values = new StoredCameraValues();
                    cachedValues.Add(camera.Camera.DeviceIdentifier, values);
                }

                // The name is kept as a plain string, and Restore casts it back to
                // CameraDisplayName.
                values.Name = (string)camera.DisplayName;
                values.RecordingType = camera.SelectedRecordingType;
                values.RetentionTime = camera.RetentionTimeString;
            }
        }

        public void Restore(IConfigureDiscoveredCamera camera)
        {
            lock (cachedValues)
            {
                if (!cachedValues.ContainsKey(camera.Camera.DeviceIdentifier))
                {
                    return;
                }

                StoredCameraValues values = cachedValues[camera.Camera.DeviceIdentifier];

                camera.DisplayName = (CameraDisplayName)values.Name;
                camera.SelectedRecordingType = values.RecordingType;
                camera.RetentionTimeString = values.RetentionTime;

                // Removing the entry makes a second Restore for the same device return early
                // without changes.
                cachedValues.Remove(camera.Camera.DeviceIdentifier);
            }
        }
    }
}

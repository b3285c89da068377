/*
 * Reads and writes per-camera smart search settings, namely the detection polygon and sensitivity,
 * in the user's recording settings dictionary keyed by camera id alone. Getters return null when a
 * camera has no entry. Setters create the entry on first use. Later calls change only the field
 * they are about, leaving the other stored value as it was.
 */
using Telvonex.Core.DependencyInjection;
using Client.Recording.Settings;
using System.Linq;
using System.Windows;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public class SmartSearchUserSettingsHelper : ISmartSearchUserSettingsHelper
    {
        private readonly IRecordingUserSettings recordingUserSettings;

        public SmartSearchUserSettingsHelper(IRecordingUserSettings recordingUserSettings)
        {
            this.recordingUserSettings = recordingUserSettings;
        }

        public SmartSearchParameters GetParameters(int cameraId)
        {
            if (!recordingUserSettings.SmartSearchParameters.ContainsKey(cameraId))
            {
                return null;
            }

            return recordingUserSettings.SmartSearchParameters[cameraId];
        }

        /// <summary>
        /// When an entry exists, only its polygon is replaced and the stored sensitivity is kept. A
        /// new entry takes both the polygon and the sensitivity from the configuration.
        /// </summary>
        public void SetParameters(SmartSearchConfiguration smartSearchConfiguration)
        {
            if (recordingUserSettings.SmartSearchParameters.ContainsKey(smartSearchConfiguration.CameraId))
            {
                // ToList copies the detection area, so later changes to the configuration's
                // collection do not reach the stored settings.
                recordingUserSettings.SmartSearchParameters[smartSearchConfiguration.CameraId].Polygon = smartSearchConfiguration.DetectionArea.ToList();
            }
            else
            {
                var smartSearchParameters = new SmartSearchParameters();
                smartSearchParameters.Polygon = smartSearchConfiguration.DetectionArea.ToList();
                smartSearchParameters.Sensitivity = smartSearchConfiguration.Sensitivity;
                recordingUserSettings.SmartSearchParameters.Add(smartSearchConfiguration.CameraId, smartSearchParameters);
            }
        }

        public double? GetSensitivityParameter(int cameraId)
        {
            if (recordingUserSettings.SmartSearchParameters.ContainsKey(cameraId))
            {
                return recordingUserSettings.SmartSearchParameters[cameraId].Sensitivity;
            }
            return null;
        }

        /// <summary>
        /// Updates only the sensitivity. A camera first seen here gets an entry whose Polygon is
        /// left at the default of a new SmartSearchParameters.
        /// </summary>
        public void SetSensitivityParameter(int cameraId, double sensitivity)
        {
            if (recordingUserSettings.SmartSearchParameters.ContainsKey(cameraId))
            {
                recordingUserSettings.SmartSearchParameters[cameraId].Sensitivity = sensitivity;
            }
            else
            {
                var smartSearchParameters = new SmartSearchParameters();
                smartSearchParameters.Sensitivity = sensitivity;
                recordingUserSettings.SmartSearchParameters.Add(cameraId, smartSearchParameters);
            }
        }
    }
}

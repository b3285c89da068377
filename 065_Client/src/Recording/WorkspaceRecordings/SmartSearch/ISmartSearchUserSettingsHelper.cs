using Client.Recording.Settings;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Reads and stores smart search settings for each camera.
    /// </summary>
    public interface ISmartSearchUserSettingsHelper
    {
        /// <summary>
        /// Gets smart search parameters
        /// </summary>
        /// <param name="cameraId">camera id</param>
        /// <returns>smart search parameters</returns>
        SmartSearchParameters GetParameters(int cameraId);

        /// <summary>
        /// Saves smart search parameters
        /// </summary>
        /// <param name="smartSearchConfiguration">smart search parameters></param>
        void SetParameters(SmartSearchConfiguration smartSearchConfiguration);

        /// <summary>
        /// Gets smart search sensitivity parameter
        /// </summary>
        /// <param name="cameraId">camera id</param>
        /// <returns>sensitivity parameter</returns>
        double? GetSensitivityParameter(int cameraId);

        /// <summary>
        /// Saves motion search sensitivity parameter
        /// </summary>
        /// <param name="cameraId">camera id</param>
        /// <param name="sensitivity">sensitivity parameter</param>
        void SetSensitivityParameter(int cameraId, double sensitivity);
    }
}

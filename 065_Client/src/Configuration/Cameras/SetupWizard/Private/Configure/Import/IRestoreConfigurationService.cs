namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import {
    /// <summary>
    /// Stores the state of a device configuration and restore it if needed.
    /// It is used when importing a project and there is a need for rollback.
    /// </summary>
    internal interface IRestoreConfigurationService {
        /// <summary>
        /// Stores the state of the camera's configuration.
        /// </summary>
        /// <param name="camera">The camera.</param>
        void Store( IConfigureDiscoveredCamera camera );

        /// <summary>
        /// Restores the state.
        /// </summary>
        /// <param name="camera">The camera.</param>
        void Restore( IConfigureDiscoveredCamera camera );
    }
}

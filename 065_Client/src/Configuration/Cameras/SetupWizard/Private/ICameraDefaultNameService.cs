namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public interface ICameraDefaultNameService
    {
        /// <summary>
        /// Get default camera name.
        /// </summary>
        /// <param name="ipAddress">Camera ip address</param>
        /// <param name="port">Camera port</param>
        /// <param name="model">Camera model</param>
        /// <param name="viewAreaName">View area name, empty by default.</param>
        string GetDefaultName(string ipAddress, int port, string model, string viewAreaName = "");
    }
}

namespace WindowsClientApi.Common.IpcRemoteFacades.Acs
{
    /// <summary>
    /// This interface wrap a well known object communcation channel that contain an ACS Server IPC communication pipe.
    /// </summary>
    public interface IAcsServerIpcInterfaces
    {
        /// <summary>
        /// Get the name of the port the ACS Server listen on.
        /// </summary>
        string PortName { get; }

        /// <summary>
        /// Get the name of the RxIpcBase backup interface the ACS Server listen on.
        /// </summary>
        string BackupInterface { get; }

        /// <summary>
        /// Get the name of the RxIpcBase license interface the ACS Server listen on.
        /// </summary>
        string LicenseInterface { get; }
        /// <summary>
        /// Get the name of the RxIpcBase status interface the ACS Server listen on.
        /// </summary>
        string AcsStatusInterface { get; }
    }
}

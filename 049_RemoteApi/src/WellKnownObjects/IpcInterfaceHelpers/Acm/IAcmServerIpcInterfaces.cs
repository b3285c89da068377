namespace WindowsClientApi.Common.IpcRemoteFacades.Acm
{
    /// <summary>
    /// This interface wrap a well known object communcation channel that contain an ACM Server IPC communication pipe.
    /// </summary>
    public interface IAcmServerIpcInterfaces
    {
        /// <summary>
        /// Get the name of the port the ACM Server listen on.
        /// </summary>
        string PortName { get; }

        /// <summary>
        /// Get the name of the RxIpcBase backup interface the ACM Server listen on.
        /// </summary>
        string BackupInterface { get; }
    }
}

namespace WellKnownObjects.IpcInterfaceHelpers.Admin
{
    /// <summary>
    /// This interface wrap a well known object communcation channel that contain an Admin IPC communication pipe.
    /// </summary>
    public interface IAdminIpcInterfaces
    {
        /// <summary>
        /// Get the name of the port the Admin Service (Server) listen on.
        /// </summary>
        string PortName { get; }

        /// <summary>
        /// Get the name of the RxIpcBase admin interface the Admin Service (Server) listen on.
        /// </summary>
        string AdminInterfaceName { get; }

        /// <summary>
        /// Get the name of the RxIpcBase admin interface the Admin Service (Server) listen on.
        /// </summary>
        string FullAdminInterface { get; }
    }
}

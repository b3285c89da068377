namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    /// <summary>
    ///     Indicates the connectivity state with a node.
    /// </summary>
    public enum NodeStatusDto
    {
        /// <summary>
        ///     State indicating that the client is connected with the server.
        /// </summary>
        Ok,

        /// <summary>
        ///     State indicating that the client not able to connect to the server.
        /// </summary>
        NoContact,

        /// <summary>
        ///     State indicating that the state of the client is unkown.
        /// </summary>
        Unknown
    }
}

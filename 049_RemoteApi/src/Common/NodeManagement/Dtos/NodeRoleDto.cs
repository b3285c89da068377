namespace WindowsClientApi.Common.NodeManagement.Dtos
{
    public enum NodeRoleDto
    {
        /// <summary>
        /// Values are explicit because they cross the remote boundary; keep 0 to 2 unchanged.
        /// </summary>
        DeviceServer = 0,
        PrimarySystemServer = 1,
        SystemServer = 2,

        // The names the newer client pages use.
        System = SystemServer,
        ManagementServer = 3
    }
}

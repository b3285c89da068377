namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains system health monitoring user privileges.
    /// </summary>
    public class SystemHealthMonitoringPrivilegesDto
    {
        /// <summary>
        /// Single flag for access to health monitoring.
        /// </summary>
        public SystemHealthMonitoringPrivilegesDto(bool hasAccess)
        {
            HasAccess = hasAccess;
        }

        /// <summary>
        /// Gets a value indicating if the user has system health monitoring privileges.
        /// </summary>
        public bool HasAccess { get; }
    }
}

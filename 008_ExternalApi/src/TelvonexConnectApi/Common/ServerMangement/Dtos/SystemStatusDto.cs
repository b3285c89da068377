/*
 * Wraps the current VMS status value.
 */
namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public class SystemStatusDto
    {
        public SystemStatusDto(VmsStatusDto status)
        {
            Status = status;
        }

        public VmsStatusDto Status { get; }
    }
}

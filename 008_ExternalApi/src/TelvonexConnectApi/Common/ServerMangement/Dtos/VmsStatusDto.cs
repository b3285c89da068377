/*
 * Two states, Started as 0 and the default, Stopped as 1.
 */
namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public enum VmsStatusDto
    {
        Started,
        Stopped,
    }
}

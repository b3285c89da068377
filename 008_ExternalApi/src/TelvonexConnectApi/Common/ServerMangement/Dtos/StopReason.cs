/*
 * Stop reasons; Upgrade is 0, so an unset value reads as Upgrade.
 */
namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public enum StopReason
    {
        Upgrade,
        Manual
    }
}

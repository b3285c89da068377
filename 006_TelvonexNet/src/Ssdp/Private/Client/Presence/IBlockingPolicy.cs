/*
 * Takes reported notification events and answers whether blocking is currently enforced.
 */
namespace Telvonex.Net.Ssdp.Private.Client.Presence
{
    interface IBlockingPolicy
    {
        void ReportNotification(PolicyEventType eventType);

        bool IsEnforced();
    }
}

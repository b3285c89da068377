/*
 * Event signalling the VMS stop, carrying the reason given at construction.
 */
using ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos;

namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public class StopVmsEventDto : EventDto
    {
        public StopVmsEventDto(StopReason reason): base()
        {
            Reason = reason;
        }

        public StopReason Reason { get; }
    }
}

/*
 * Event with no data, signalling the VMS start.
 */
using ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos;

namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public class StartVmsEventDto: EventDto
    {
        public StartVmsEventDto(): base()
        {
        }
    }
}

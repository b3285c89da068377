/*
 * Event with no data, signalling completion.
 */
namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos
{

    public class CompletedEventDto : EventDto
    {
        public CompletedEventDto()
            : base()
        {
        }
    }
}

/*
 * Event type name paired with its data as a raw JSON string.
 */
using Telvonex.Core.Contracts;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos
{
    public class EventDataDto
    {
        public EventDataDto(string eventTypeName, string eventJsonData)
        {
            EventTypeName = eventTypeName;
            EventJsonData = eventJsonData;
        }

        public string EventTypeName { get; }
        public string EventJsonData { get; }
    }
}

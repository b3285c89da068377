/*
 * Holds one received event: its name, its raw JSON payload, and the payload as an untyped object.
 */
namespace NatsAdmin.Communication.AcsCommunication.Model;

public class EventDto
{
    public EventDto(string eventName, string eventJsonData, object eventData)
    {
        EventName = eventName;
        EventJsonData = eventJsonData;
        EventData = eventData;
    }

    public string EventName { get; }
    public string EventJsonData { get; }
    public object EventData { get; }
}

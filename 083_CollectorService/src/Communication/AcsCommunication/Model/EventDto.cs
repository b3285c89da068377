/*
 * One event from a long-polling response: its name, raw JSON data and a data object, all set only
 * through the constructor.
 */
namespace CollectorService.Communication.AcsCommunication.Model;

public class EventDto
{
    public EventDto(string eventName, string eventJsonData, object eventData)
    {
        this.EventName = eventName;
        this.EventJsonData = eventJsonData;
        this.EventData = eventData;
    }

    public string EventName { get; }

    public string EventJsonData { get; }

    public object EventData { get; }
}

namespace Telvonex.Onvif.Events
{
  /// <summary>
  /// Represents an ONVIF event.
  /// </summary>
  /// <remarks>
  /// So far, it only contains the topic of the event.
  /// 
  /// Example of topic:
  ///
  /// <code>tns1:Device/tnsaxis:IO/Port</code>
  ///
  /// A full list of available events and their respective topics can be retrieved by
  /// calling <code>GetEventProperties</code> on the Event API
  /// </remarks>
  public class OnvifEvent
  {
    /// <summary>
    /// The topic is stored exactly as given, with its namespace prefix, as in the example above.
    /// </summary>
    public OnvifEvent(string topic)
    {
      Topic = topic;
    }

    public string Topic { get; private set; }
  }
}

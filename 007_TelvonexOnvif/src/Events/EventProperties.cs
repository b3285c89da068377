/*
 * Holds a TopicSetType that is set once at construction and read-only afterward.
 */
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Events
{
  public class EventProperties
  {
    public EventProperties(TopicSetType topicSet)
    {
      TopicSet = topicSet;
    }

    public TopicSetType TopicSet { get; private set; }
  }
}

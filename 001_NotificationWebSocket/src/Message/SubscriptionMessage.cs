/*
 * Builds a UTF-8 STOMP SUBSCRIBE frame, so topic targets yields destination /topic/targets and id
 * targets.
 */
using System.Text;

namespace NotificationWebSocket.Message;

public class SubscriptionMessage(string topic)
{
	private string ToStompString => $"SUBSCRIBE\ndestination:/topic/{topic}\nid:{topic}\n\n\0";

	public byte[] ToByteArray()
	{
		return Encoding.UTF8.GetBytes(ToStompString);
	}
}

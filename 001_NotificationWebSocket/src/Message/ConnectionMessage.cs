/*
 * Builds a STOMP 1.2 CONNECT frame that names the server host and port, ends in the NUL terminator
 * and is encoded as UTF-8 for sending.
 */
using System.Text;

namespace NotificationWebSocket.Message;

public class ConnectionMessage
{
	private const string AcceptVersion = "1.2";

	private readonly Uri uri;

	public ConnectionMessage(Uri uri)
	{
		this.uri = uri;
	}

	private string ToStompString()
	{
		return $"CONNECT\naccept-version:{AcceptVersion}\nhost:{uri.Host}:{uri.Port}\n\n\0";
	}

	public byte[] ToByteArray()
	{
		return Encoding.UTF8.GetBytes(ToStompString());
	}
}

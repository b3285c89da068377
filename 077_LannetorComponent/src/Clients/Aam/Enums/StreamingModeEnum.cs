namespace Lannetor.Component.Clients.Aam.Enums;

/// <summary>
/// Direction of an audio stream piped between the front end and the audio server.
/// </summary>
public enum StreamingModeEnum
{
    SEND,
    RECV,
    SEND_RECV,
}

/*
 * Route fragments for the audio manager API, grouped into targets and audio files, audio sessions,
 * and volume controllers. Facade values carry a v1.1 version prefix, while endpoint values are
 * bare segments without one.
 */
namespace Lannetor.Component.Shared;

public static class AamApi
{
    public const string TargetsFacade = "v1.1/targets";
    public const string AudioFilesFacade = "v1.1/audioFiles";
    public const string ServerInfoEndpoint = "serverInfo";

    public const string AudioSessionsFacade = "v1.1/audioSessions";
    public const string OneshotPlayAudioFilesEndpoint = "oneshotPlayAudioFiles";
    /// <summary>
    /// The three WebSocket endpoints share the ws/ prefix and differ only in send, receive, or
    /// both.
    /// </summary>
    public const string WebSocketAudioSessionSendEndpoint = "ws/send";
    public const string WebSocketAudioSessionReceiveEndpoint = "ws/recv";
    public const string WebSocketAudioSessionSendReceiveEndpoint = "ws/sendrecv";

    public const string VolumeControllersFacade = "v1.1/volumeControllers";
    public const string ToggleMuteEndpoint = "toggleMute";
    public const string OffsetVolumeEndpoint = "offsetVolume";
}

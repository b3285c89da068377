/*
 * Media kind of a payload: video is 0, audio is 1.
 */
namespace MediaServer.Rtsp
{    
    using System.Reflection;

    [Obfuscation(Exclude = true)]
    public enum PayloadType
    {
        Video = 0,
        Audio = 1
    }
}

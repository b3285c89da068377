/*
 * RTSP request method names, covering options, describe, setup, play, pause and teardown, plus
 * parameter get and set.
 */
namespace MediaServer.Rtsp
{
    public static class RtspMethod
    {
        public const string Options = "OPTIONS";
        public const string Describe = "DESCRIBE";
        public const string Setup = "SETUP";
        public const string Play = "PLAY";
        public const string Pause = "PAUSE";
        public const string Teardown = "TEARDOWN";
        public const string GetParameter = "GET_PARAMETER";
        public const string SetParameter = "SET_PARAMETER";
    }
}

/*
 * Immutable set of per-stream settings. RenderService copies them onto the native video element
 * before opening Source, and StreamController keeps the same instance as its Configuration. Every
 * setting except the source has a default.
 */
namespace Telvonex.MediaEngine
{
    public class StreamConfiguration
    {
        public StreamConfiguration(string source, H264QualityMode h264QualityMode = H264QualityMode.Dynamic,
            int dewarpOutputHeight = 768, bool renderAudio = true, bool useDewarpingTransform = false,
            HardwareDecodingMode hardwareDecodingMode = HardwareDecodingMode.Auto, 
            DisplayAdapterInformation decoderDeviceInformation = null, 
            string cameraName = "")
        {
            // Source is stored as given, with no check for null or empty.
            this.Source = source;
            this.TelvonexH264QualityMode = h264QualityMode;
            this.DewarpOutputHeight = dewarpOutputHeight;
            this.RenderAudio = renderAudio;
            this.UseDewarpingTransform = useDewarpingTransform;
            this.ActiveHardwareDecodingMode = hardwareDecodingMode;
            // A null adapter becomes a placeholder (IDs 0 and 0, description "N/A"), so
            // RenderService can read DecoderDeviceInformation without a null check.
            this.DecoderDeviceInformation = decoderDeviceInformation ?? new Telvonex.MediaEngine.DisplayAdapterInformation(0, 0, "N/A");
            this.CameraName = cameraName;
        }

        public H264QualityMode TelvonexH264QualityMode { get; }
        public int DewarpOutputHeight { get; }
        public bool RenderAudio { get; }
        public string Source { get; }
        public bool UseDewarpingTransform { get; }
        public HardwareDecodingMode ActiveHardwareDecodingMode { get; }
        public DisplayAdapterInformation DecoderDeviceInformation { get; }
        public string CameraName { get; }
    }
}

using System.Text;
using Newtonsoft.Json;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// The content of a video information frame (JSON): extra facts about the video of a stream.
    /// </summary>
    public class VideoInfo
    {
        [JsonProperty]
        public TransformationMatrix? TransformMetadataToVideo { get; set; }

        public static VideoInfo FromFrame(MediaFrame videoInformationFrame)
        {
            var json = Encoding.UTF8.GetString(videoInformationFrame.GetData());
            return JsonConvert.DeserializeObject<VideoInfo>(json);
        }
    }
}

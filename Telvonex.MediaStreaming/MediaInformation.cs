namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// What a media type frame describes; a part is null when the stream has no such track.
    /// </summary>
    public class MediaInformation
    {
        public MediaInformation(VideoInformation video, AudioInformation audio, ApplicationDataInformation applicationData)
        {
            this.Video = video;
            this.Audio = audio;
            this.ApplicationData = applicationData;
        }

        public VideoInformation Video { get; }

        public AudioInformation Audio { get; }

        public ApplicationDataInformation ApplicationData { get; }
    }
}

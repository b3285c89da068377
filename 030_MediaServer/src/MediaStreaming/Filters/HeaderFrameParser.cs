/*
 * Collects stream header information from incoming media frames and turns it into an SDP session
 * description. Write hands each Bson frame to the media type service resolved at construction,
 * stores the video and audio parts it returns, and raises HeaderFramesParsed. GetSdpData then
 * builds a base session and adds a media description for each part that was found. Until a Bson
 * frame has been written, both parts are null and the session carries no media descriptions.
 */
using System;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using MediaServer.Sdp;
using System.Collections.Generic;

namespace MediaServer.MediaStreaming.Filters
{
    /// <summary>
    /// The HeaderFrameParser is a IWriteFilter&lt;MediaFrame&gt; and gets the header data from the receieved 
    /// MediaFrame stream.
    /// </summary>
    public class HeaderFrameParser : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Occurs when header frames been parsed.
        /// </summary>
        public event EventHandler HeaderFramesParsed;        

        /// <summary>
        /// Gets the parsed video information.
        /// </summary>
        /// <value>The video information.</value>
        public VideoInformation VideoInformation { get; private set; }

        /// <summary>
        /// Gets the parsed audio information.
        /// </summary>
        /// <value>The audio information.</value>
        public AudioInformation AudioInformation { get; private set; }

        /// <summary>
        /// Resolved once, when the instance is created, and used only by ParseMediaType.
        /// </summary>
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService = ServiceResolver.Resolve<ITelvonexMediaTypeService>();
        /// <summary>
        /// Starts false and is set by the first Bson frame; nothing sets it back to false.
        /// </summary>
        private bool mediaTypeParsed = false;

        public SdpSessionDescription GetSdpData(string serverAddress, TimeSpan duration)
        {
            var sdpSession = SdpDescriptionBuilder.BuildSdpSessionDescription(serverAddress, duration);

            // Each builder returns null when its information is missing, so a video-only header
            // yields a session with a single media description.
            var videoDescription = this.BuildVideoDescription();
            var audioDescription = this.BuildAudioDescription();

            if (videoDescription != null)
            {
                sdpSession.AddMediaDescription(videoDescription);
            }

            if (audioDescription != null)
            {
                sdpSession.AddMediaDescription(audioDescription);
            }

            return sdpSession;
        }

        /// <summary>
        /// Writes the specified data.
        /// </summary>
        /// <param name="mediaItem">The data to write.</param>
        /// <exception cref="System.ArgumentNullException">mediaItem</exception>
        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException("mediaItem");
            }

            // Only Bson frames carry header data here; frames of any other format leave the stored
            // information unchanged.
            if (mediaItem.MajorFormat == MajorFormat.Bson)
            {
                this.ParseMediaType(mediaItem);
                this.mediaTypeParsed = true;
            }

            // Once a Bson frame has been seen, this holds for every later frame of any format, so
            // the event is raised again on each Write.
            if (this.mediaTypeParsed || (this.mediaTypeParsed && this.VideoInformation.VideoEncoding == VideoEncoding.MJpeg))
            {
                if (this.HeaderFramesParsed != null)
                {
                    this.HeaderFramesParsed(this, new EventArgs());
                }
            }
        }

        public void Start()
        {            
        }

        public void Stop()
        {
        }

        public FilterInfo GetFilterInfo()
        {
            // string.Format renders a null information object as an empty string, so this works
            // before any header is parsed.
            return new FilterInfo("HeaderFrameParser", this.GetHashCode(), new Dictionary<string, string>()
            {
                 {"VideoInformation", string.Format("{0}", VideoInformation)},
                 {"AudioInformation", string.Format("{0}", AudioInformation)}                 
            });
        }

        /// <summary>
        /// Static and independent of any parsed header; it matches the first step of GetSdpData.
        /// </summary>
        public static SdpSessionDescription BuildSdpSessionDescription(string serverAddress, TimeSpan duration)
        {
            return SdpDescriptionBuilder.BuildSdpSessionDescription(serverAddress, duration);
        }

        public SdpMediaDescription BuildVideoDescription()
        {
            if (VideoInformation != null)
            {
                return SdpDescriptionBuilder.BuildVideoDescription(VideoInformation);
            }

            return null;
        }

        public SdpMediaDescription BuildAudioDescription()
        {
            if (AudioInformation == null)
            {
                return null;
            }

            return SdpDescriptionBuilder.BuildAudioDescription(AudioInformation);            
        }

        private void ParseMediaType(MediaFrame mediaFrame)
        {
            // Each Bson frame replaces both stored parts, so the latest header frame determines
            // what GetSdpData describes.
            MediaInformation mediaInformation = this.telvonexMediaTypeService.GetMediaInformation(mediaFrame);

            this.VideoInformation = mediaInformation.Video;
            this.AudioInformation = mediaInformation.Audio;

            this.mediaTypeParsed = true;
        }
    }
}

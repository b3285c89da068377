using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// Represents configuration for the requested audio, video and analytics metadata streams
    /// </summary>
    public class VapixMediaStreamConfiguration
    {
        /// <summary>
        /// Constructor to configure a media stream with video <see cref="VideoConfiguration"/> and audio <see cref="AudioRequest"/>
        /// </summary>
        /// <param name="videoConfiguration">Configuration of the video stream. null means no video requested</param>
        /// <param name="audioRequest">The audio request regarding audio stream setup</param>
        /// <param name="isFailoverRecordingRequested">Signals if the connected edge camera shall report its failover recordings. Currently only supported for live videos.</param>
        /// <param name="profile">Specifies which RTSP stream profile to use. If null, no profile will be used.</param>
        public VapixMediaStreamConfiguration(VideoConfiguration videoConfiguration, AudioRequest audioRequest, bool isFailoverRecordingRequested, string profile = null)
        {
            // A null profile skips the check. An empty profile passes, since it has no white
            // space.
            if (profile != null)
            {
                ThrowIfStreamProfileContainsWhiteSpace(profile);
            }

            VideoConfiguration = videoConfiguration;
            AudioRequest = audioRequest;
            IsFailoverRecordingRequested = isFailoverRecordingRequested;
            Profile = profile;
        }

        /// <summary>
        /// Constructor to configure a media stream with video <see cref="VideoConfiguration"/> and audio <see cref="AudioRequest"/>
        /// </summary>
        /// <param name="videoConfiguration">Configuration of the video stream. null means no video requested</param>
        /// <param name="audioChannel">Audio channel to use for audio stream, required for edge recordings and playbacks</param>
        /// <param name="audioRequest">The audio request regarding audio stream setup</param>
        /// <param name="analyticsRequest">The analytics request.</param>
        /// <param name="isFailoverRecordingRequested">Signals if the connected edge camera shall report its failover recordings. Currently only supported for live videos.</param>
        /// <param name="profile">Specifies which RTSP stream profile to use. If null, no profile will be used.</param>
        public VapixMediaStreamConfiguration(VideoConfiguration videoConfiguration, int? audioChannel, AudioRequest audioRequest = AudioRequest.Unessential, AnalyticsRequest analyticsRequest = AnalyticsRequest.NoAnalytics, bool isFailoverRecordingRequested = false, string profile = null)
        {
            // Same profile rule as the other constructors. Analytics and audio channel are only
            // settable through this overload.
            if (profile != null)
            {
                ThrowIfStreamProfileContainsWhiteSpace(profile);
            }

            this.VideoConfiguration = videoConfiguration;
            this.AudioRequest = audioRequest;
            this.AudioChannel = audioChannel;
            this.AnalyticsRequest = analyticsRequest;
            this.IsFailoverRecordingRequested = isFailoverRecordingRequested;
            Profile = profile;
        }

        /// <summary>
        /// Constructor to configure a media stream with live video, audio and metadata from stream profile present on the server.
        /// </summary>
        /// <param name="profile">Specifies which RTSP stream profile to use.</param>
        public VapixMediaStreamConfiguration(string profile)
        {
            // Unlike the other constructors, null is rejected here because the profile is the
            // whole request.
            Parameter.RequiresNotNull(profile, nameof(profile));

            ThrowIfStreamProfileContainsWhiteSpace(profile);

            // Audio is optional, so profiles with or without audio both work.
            AudioRequest = AudioRequest.Unessential;

            // Only here to compile, will not have any effect unless we would pass the actual stream profile description to
            // the LiveStreamConfiguration parser.
            VideoConfiguration = new VideoConfiguration(
                new VideoView(0), new VideoEncodingConfiguration(VideoEncoding.Jpeg, null, null, null), null, null
            );

            Profile = profile;
        }

        /// <summary>
        /// Gets the requested video configuration. 
        /// </summary>
        /// <value>The requested video configuration. null means no video requested.</value>
        public VideoConfiguration VideoConfiguration
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the requested audio stream setup.
        /// </summary>
        /// <value>The requested audio stream setup.</value>
        public AudioRequest AudioRequest
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the requested audio channel.
        /// </summary>
        /// <value>The requested audio channel.</value>
        public int? AudioChannel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the requested analytics stream setup.
        /// </summary>
        /// <value>The requested analytics stream setup.</value>
        public AnalyticsRequest AnalyticsRequest
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets whether or not failover recordings shall be reported by the connected edge camera.
        /// </summary>
        /// <value>true if failover recordings shall be reported.</value>
        public bool IsFailoverRecordingRequested
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the RTSP profile to use.
        /// </summary>
        /// <value>The requested profile name.</value>
        public string Profile
        {
            get;
            private set;
        }

        /// <summary>
        /// White space is rejected because the profile is placed in a URL.
        /// </summary>
        private static void ThrowIfStreamProfileContainsWhiteSpace(IEnumerable<char> streamProfile)
        {
            if (streamProfile.Any(char.IsWhiteSpace))
            {
                throw new GeneralMediaException(
                    $"Stream profiles must not contain white space. Found: \"{streamProfile}\""
                );
            }
        }
    }
}

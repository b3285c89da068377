/*
 * Maps video views between the VideoViewDto form and the client-side VideoView model by copying
 * token and name. ToVideoViews converts a whole list, as InvalidResultsDialog does with the views
 * returned by the camera facade.
 */
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core;

using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.CameraConfiguration.Private
{
    public static class Convert
    {
        public static VideoViewDto ToVideoViewDto(VideoView videoView)
        {
            return new VideoViewDto(videoView.Token, videoView.Name);
        }

        public static VideoView ToVideoView(VideoViewDto videoView)
        {
            return new VideoView(videoView.Token, videoView.Name);
        }

        public static IReadOnlyList<VideoView> ToVideoViews(IReadOnlyList<VideoViewDto> videoViewDtos)
        {
            // ToList produces a new list, so the result does not follow later changes to the
            // input.
            return videoViewDtos.Convert(ToVideoView).ToList();
        }
    }
}

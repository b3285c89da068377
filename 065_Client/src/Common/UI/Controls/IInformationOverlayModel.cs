using Telvonex.MediaEngine.Streaming;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// What a video view's information overlay shows: the stream it reads its figures from and the quality asked for.
    /// </summary>
    public interface IInformationOverlayModel
    {
        bool IsEnabled { get; set; }

        bool IsWarningBehaviorEnabled { get; set; }

        bool ShowRequestedQualityLevel { get; set; }

        QualityLevel RequestedQualityLevel { get; set; }

        IStreamController StreamController { get; set; }
    }
}

using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// The bindable state of a video view's information overlay; warnings and the requested quality are shown
    /// unless turned off.
    /// </summary>
    public class InformationOverlayModel : ViewModelBase, IInformationOverlayModel
    {
        public InformationOverlayModel()
        {
            IsWarningBehaviorEnabled = true;
            ShowRequestedQualityLevel = true;
        }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsWarningBehaviorEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ShowRequestedQualityLevel
        {
            get => Get<bool>();
            set => Set(value);
        }

        public QualityLevel RequestedQualityLevel
        {
            get => Get<QualityLevel>();
            set => Set(value);
        }

        public IStreamController StreamController
        {
            get => Get<IStreamController>();
            set => Set(value);
        }
    }
}

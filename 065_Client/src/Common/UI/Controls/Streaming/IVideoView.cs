/*
 * Contract for a view that starts a stream asynchronously from a configuration and returns the
 * resulting controller. Optional arguments cover a paused start, whether to apply a stored
 * configuration, the volume (50 by default), muting (off by default) and a digital preset.
 */
using System.Threading;
using System.Windows.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Configuration.Cameras.ViewSettings;

namespace Client.Common.UI.Controls.Streaming;

public interface IVideoView
{
    IStreamController StreamController { get; }

    bool IsInitialized { get; set; }

    void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null);

    Task<IStreamController> StartStreamAsync(
        StreamConfiguration configuration,
        CancellationToken ct,
        bool isPaused = false,
        bool applyStoredConfiguration = false,
        int volume = 50,
        bool isMuted = false,
        DigitalPreset digitalPreset = null);

    void CloseStream();

    void StoreStreamConfiguration();
}

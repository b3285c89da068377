/*
 * View-model contract for one video surface with a render surface id, size and visibility.
 * OpenStreamAsync opens a stream from a configuration, can be cancelled by token, and returns its
 * controller; IsStreamOpening marks the in-between state.
 */
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.Streaming;

public interface ISimpleVideoViewModel : IViewModelBase
{
    IStreamController StreamController { get; set; }

    RenderSurfaceId RenderSurfaceId { get; set; }

    Size VideoSurfaceSize { get; set; }

    Visibility Visibility { get; set; }

    bool IsStreamOpening { get; set; }

    Task<IStreamController> OpenStreamAsync(StreamConfiguration configuration, CancellationToken ct);

    void CloseStream();

    void RefreshPositionAndSize(DispatcherPriority? dispatcherPriority = null);
}

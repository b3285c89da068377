/*
 * Video view that also exposes its current render surface, a read-only surface size, its
 * visibility and a concurrent observable collection of child simple-video view models.
 */
using System.ComponentModel;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace Client.Common.UI.Controls.Streaming;

public interface ISmoothVideoViewModel : INotifyPropertyChanged, IVideoView
{
    RenderSurfaceId CurrentRenderSurfaceId { get; set; }

    Size VideoSurfaceSize { get; }

    IConcurrentObservableCollection<ISimpleVideoViewModel> Children { get; }

    Visibility Visibility { get; set; }
}

/*
 * Contract for a view model that plays a stream onto a render surface and reports property changes
 * through INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.MediaEngine;
using Client.Views.Settings;

namespace Client.Common.UI.Controls.LiveView
{
    public interface ISmoothVideoViewModel : INotifyPropertyChanged
    {
        IStreamController StreamController { get; }
        bool IsInitialized { get; }
        RenderSurfaceID CurrentRenderSurfaceId { get; set; }
        Size VideoSurfaceSize { get; }
        void CloseStream();
        void Clear();
        /// <summary>
        /// Takes the stream configuration, a fill mode and a cancellation token, and returns the
        /// resulting stream controller as a task.
        /// </summary>
        Task<IStreamController> TryPlayStreamAsync(StreamConfiguration configuration, FillMode fillMode,
            CancellationToken ct);
    }
}

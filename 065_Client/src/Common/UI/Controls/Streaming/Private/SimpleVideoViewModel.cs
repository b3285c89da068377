/*
 * Holds the state of one video surface for binding: its stream controller, render surface id,
 * requested size, visibility and opening flag. It hands stream and layout work to the render
 * window service. OpenStreamAsync opens a stream on the surface named by RenderSurfaceId, so that
 * id must be set first. A non-null result becomes StreamController, which CloseStream later closes
 * and clears.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using IRenderWindowService = Client.Common.RenderWindow.IRenderWindowService;

namespace Client.Common.UI.Controls.Streaming.Private;

public class SimpleVideoViewModel : ViewModelBase, ISimpleVideoViewModel
{
    /// <summary>
    /// Used only by RefreshPositionAndSize, to move the layout update onto the UI thread.
    /// </summary>
    private readonly IDispatcherService dispatcherService;
    private readonly IRenderWindowService renderWindowService;

    public SimpleVideoViewModel(IDispatcherService dispatcherService, IRenderWindowService renderWindowService)
    {
        this.dispatcherService = dispatcherService;
        this.renderWindowService = renderWindowService;
    }

    /// <summary>
    /// The stream controller associated with this view.
    /// </summary>
    public IStreamController StreamController
    {
        get => Get<IStreamController>();
        set => Set(value);
    }

    public RenderSurfaceId RenderSurfaceId
    {
        get => Get<RenderSurfaceId>();
        set => Set(value);
    }

    /// <summary>
    /// Requested size of video surface.
    /// </summary>
    public Size VideoSurfaceSize
    {
        get => Get<Size>();
        set => Set(value);
    }

    public Visibility Visibility
    {
        get => Get<Visibility>();
        set => Set(value);
    }

    public bool IsStreamOpening
    {
        get => Get<bool>();
        set => Set(value);
    }

    public async Task<IStreamController> OpenStreamAsync(StreamConfiguration configuration, CancellationToken ct)
    {
        // Stays null when no render window service was supplied, so the method then returns null
        // and leaves StreamController alone.
        IStreamController stream = null;
        if (renderWindowService != null)
        {
            stream = await renderWindowService.OpenStreamAsync(RenderSurfaceId, configuration, ct);
        }

        // A null result keeps any existing StreamController in place.
        if (stream != null)
        {
            StreamController = stream;
        }

        return stream;
    }

    public void CloseStream()
    {
        // Null-conditional, so closing with no open stream only clears the property.
        StreamController?.Close();
        StreamController = null;
    }

    /// <summary>
    /// Refresh the position and size of the video
    /// </summary>
    public void RefreshPositionAndSize(System.Windows.Threading.DispatcherPriority? dispatcherPriority = null)
    {
        // Queued on the UI thread at render priority, because it reads the view's element.
        dispatcherService.DispatchOnUIThread(() =>
        {
            // Does nothing until a surface id is set and the view's element is a FrameworkElement.
            if (RenderSurfaceId != null &&
                View?.Element != null &&
                View.Element is FrameworkElement viewParent)
            {
                renderWindowService.UpdatePositionAndSize(RenderSurfaceId, viewParent);
            }
        }, System.Windows.Threading.DispatcherPriority.Render);
    }
}

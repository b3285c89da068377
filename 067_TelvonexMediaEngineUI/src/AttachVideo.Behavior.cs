/*
 * Connects a WPF panel to a video render surface from the render window service and keeps that
 * surface matched to the panel. On load it hooks the owner window's DPI and size events and queues
 * AttachVideo at ContextIdle, publishing the returned id through the two-way RenderSurfaceId
 * property. On unload it sets isClosing, unhooks those events and queues DetachVideo. Changes to
 * the panel or owner size, or to DPI, push the panel's position and size to the service. New
 * stream controllers and those updates convert the controller's destination rectangle from pixels
 * into device-independent units for VideoSurfaceSize. Queued callbacks recheck isClosing because
 * the panel can unload before they run.
 */
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.UI.Private;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.MediaEngine.UI;

[SupportedOSPlatform("windows7.0")]
public class AttachVideoBehavior : BehaviorBase<Panel>
{
    /// <summary>
    /// Two-way with a PropertyChanged trigger, so assigning the id in code flows back to a bound
    /// source at once.
    /// </summary>
    private static readonly DependencyProperty RenderSurfaceIdProperty =
        DependencyProperty.Register(nameof(RenderSurfaceId), typeof(RenderSurfaceId), typeof(AttachVideoBehavior),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

    /// <summary>
    /// A new value triggers a recomputation of VideoSurfaceSize from that controller.
    /// </summary>
    private static readonly DependencyProperty StreamControllerProperty =
        DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(AttachVideoBehavior),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(OnStreamControllerValueChanged))
            {
                BindsTwoWayByDefault = true
            });

    private static readonly DependencyProperty VideoSurfaceSizeProperty = DependencyProperty.Register(
        nameof(VideoSurfaceSize),
        typeof(Size),
        typeof(AttachVideoBehavior),
        new FrameworkPropertyMetadata
        {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

    private readonly IDispatcherService dispatcherService;
    private readonly IRenderWindowService renderWindowService;
    /// <summary>
    /// Private copy of the attached surface id; the queued detach reads it after the public
    /// RenderSurfaceId has already been set to null.
    /// </summary>
    private RenderSurfaceId? renderSurfaceId;
    /// <summary>
    /// Set on unload and cleared on load; queued and background work checks it so nothing updates a
    /// surface for an unloaded panel.
    /// </summary>
    private bool isClosing;
    private Window? owner;

    public AttachVideoBehavior()
    {
        this.renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
        this.dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
    }

    public RenderSurfaceId? RenderSurfaceId
    {
        get => (RenderSurfaceId?)this.GetValue(RenderSurfaceIdProperty);
        set => this.SetValue(RenderSurfaceIdProperty, value);
    }

    public IStreamController? StreamController
    {
        get => (IStreamController?)this.GetValue(StreamControllerProperty);
        set => this.SetValue(StreamControllerProperty, value);
    }

    public Size VideoSurfaceSize
    {
        get => (Size)this.GetValue(VideoSurfaceSizeProperty);
        set => this.SetValue(VideoSurfaceSizeProperty, value);
    }

    protected override void Initialize()
    {
        this.AssociatedObject.Loaded += this.AssociatedObjectOnLoaded;
        this.AssociatedObject.Unloaded += this.AssociatedObjectOnUnloaded;
        this.AssociatedObject.SizeChanged += this.OnSizeChanged;
        this.AssociatedObject.IsVisibleChanged += this.OnIsVisibleChanged;

        // Loaded does not fire again for a panel that is already loaded, so the attach path is
        // started directly.
        if (this.AssociatedObject.IsLoaded)
        {
            this.AssociatedObjectOnLoaded(this, EventArgs.Empty);
        }
    }

    protected override void Uninitialize()
    {
        this.AssociatedObject.Loaded -= this.AssociatedObjectOnLoaded;
        this.AssociatedObject.Unloaded -= this.AssociatedObjectOnUnloaded;
        this.AssociatedObject.SizeChanged -= this.OnSizeChanged;
        this.AssociatedObject.IsVisibleChanged -= this.OnIsVisibleChanged;
    }

    private Task UpdatePositionAndSizeAsync()
    {
        // Checked before queuing and again inside the dispatched action, since the panel can
        // unload between the two.
        if (this.isClosing)
        {
            return Task.CompletedTask;
        }

        return this.dispatcherService.DispatchOnUIThreadAsync(() =>
        {
            if (this.renderSurfaceId is null || this.isClosing || this.AssociatedObject is null)
            {
                return;
            }

            Log.Debug("Updating position and size for render surface: {0} - {1}", this.renderSurfaceId, this.GetSourceWithObscuredEncryption());
            this.renderWindowService.UpdatePositionAndSize(this.renderSurfaceId, this.AssociatedObject);
            if (this.StreamController is null)
            {
                return;
            }

            // After the service has moved and resized the surface, the controller's destination
            // rectangle is read again to refresh VideoSurfaceSize.
            this.UpdateVideoSurfaceSize(this.StreamController.DestinationRectangle);
        });
    }

    private string? GetSourceWithObscuredEncryption()
    {
        // Only used for logging, so the log gets the value returned by UriEncryptionObscureService
        // rather than the raw Source, or null when there is no controller.
        return UriEncryptionObscureService.GetSourceWithObscuredEncryption(this.StreamController?.Source);
    }

    private Task UpdateVideoSurfaceSizeAsync()
    {
        if (this.StreamController is null || this.isClosing || this.AssociatedObject is null)
        {
            return Task.CompletedTask;
        }

        // Read here on the UI thread, because dependency properties can only be read on the
        // dispatcher thread, and kept in a local so the background task uses this controller even
        // if the property changes first.
        var localController = this.StreamController;
        // DestinationRectangle is read on a thread-pool thread, and only the result is sent back
        // to the dispatcher to set VideoSurfaceSize.
        return Task.Run(() =>
        {
            if (this.isClosing)
            {
                return;
            }

            var destinationRectangle = localController.DestinationRectangle;
            // Any negative extent stops here, including Rect.Empty, whose width and height are
            // negative infinity, so nothing is queued on the UI thread.
            if (destinationRectangle.Width < 0 || destinationRectangle.Height < 0)
            {
                return;
            }

            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.AssociatedObject is null)
                {
                    return;
                }

                this.UpdateVideoSurfaceSize(destinationRectangle);
            }, DispatcherPriority.ContextIdle);
        });
    }

    private void AssociatedObjectOnLoaded(object sender, EventArgs args)
    {
        // Cleared first so that after an unload, a reload lets the queued attach run.
        this.isClosing = false;
        // The owner is stored so the same window's handlers can be removed on unload; no window
        // means no handlers are hooked.
        this.owner = Window.GetWindow(this.AssociatedObject);
        if (this.owner is not null)
        {
            this.owner.DpiChanged += this.OwnerOnDpiChanged;
            this.owner.SizeChanged += this.OwnerOnSizeChanged;
        }

        this.dispatcherService.BeginDispatchOnUIThread(() =>
        {
            if (this.isClosing)
            {
                Log.Debug("Unable to AttachVideo since control no longer loaded.");
                return;
            }

            // Without a presentation source the panel is not in a connected visual tree, so no
            // surface is attached and renderSurfaceId stays null.
            if (PresentationSource.FromVisual(this.AssociatedObject) == null)
            {
                Log.Debug("Unable to AttachVideo since PresentationSource is not connected.");
                return;
            }

            this.renderSurfaceId = this.renderWindowService.AttachVideo(this.AssociatedObject);
            // Stored privately for later service calls and published through the bound property.
            this.RenderSurfaceId = this.renderSurfaceId;
        }, DispatcherPriority.ContextIdle);
    }

    private void AssociatedObjectOnUnloaded(object sender, RoutedEventArgs args)
    {
        this.isClosing = true;
        if (this.owner is not null)
        {
            this.owner.DpiChanged -= this.OwnerOnDpiChanged;
            this.owner.SizeChanged -= this.OwnerOnSizeChanged;
        }

        // The public id is cleared at once so bindings see the surface as gone, while the private
        // id is kept for the queued detach.
        this.RenderSurfaceId = null;
        this.owner = null;
        this.dispatcherService.BeginDispatchOnUIThread(() =>
        {
            if (this.renderSurfaceId is null)
            {
                Log.Debug("Unable to detach video since render surface is null.");
                return;
            }

            // Cleared before the detach; because the property binds two-way, this also clears a
            // bound source.
            this.StreamController = null;
            this.renderWindowService.DetachVideo(this.renderSurfaceId);
            this.renderSurfaceId = null;
        }, DispatcherPriority.ContextIdle);
    }

    private void OwnerOnDpiChanged(object sender, DpiChangedEventArgs e)
    {
        this.UpdatePositionAndSizeAsync().FailOnFaulted();
    }

    private void OwnerOnSizeChanged(object sender, SizeChangedEventArgs args)
    {
        this.UpdatePositionAndSizeAsync().FailOnFaulted();
    }

    private void UpdateVideoSurfaceSize(Rect destinationRectangle)
    {
        if (destinationRectangle.IsEmpty)
        {
            return;
        }

        // GetDpi returns scale factors, not dots per inch. For example, a 1920x1080 pixel
        // rectangle at scale 1.5 becomes a 1280x720 VideoSurfaceSize.
        var dpi = this.AssociatedObject.GetDpi();
        this.VideoSurfaceSize = new Size(
            destinationRectangle.Width / dpi.Width,
            destinationRectangle.Height / dpi.Height);
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
        if (this.renderSurfaceId is null || !this.AssociatedObject.IsLoaded || this.isClosing)
        {
            return;
        }

        // Showing is applied immediately, while hiding is deferred.
        if ((bool)args.NewValue)
        {
            this.renderWindowService.SetVisibility(this.renderSurfaceId, true);
        }
        else
        {
            // The hide is queued at Render priority and rechecked, so a panel that becomes visible
            // again before the callback runs keeps its surface shown.
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (this.AssociatedObject.IsVisible || this.renderSurfaceId is null)
                {
                    return;
                }

                this.renderWindowService.SetVisibility(this.renderSurfaceId, false);
            }, DispatcherPriority.Render);
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs args)
    {
        // Skips updates before a surface exists, when the size did not really change, and when the
        // panel collapses to 0x0.
        if (this.renderSurfaceId is null || args.NewSize == args.PreviousSize || args.NewSize == new Size(0, 0))
        {
            return;
        }

        this.UpdatePositionAndSizeAsync().FailOnFaulted();
    }

    private static void OnStreamControllerValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        var streamController = args.NewValue as IStreamController;
        var behavior = (AttachVideoBehavior)obj;
        // A null new controller leaves VideoSurfaceSize at its last value.
        if (streamController is null || behavior?.AssociatedObject is null)
        {
            return;
        }

        behavior.UpdateVideoSurfaceSizeAsync().FailOnFaulted();
    }
}

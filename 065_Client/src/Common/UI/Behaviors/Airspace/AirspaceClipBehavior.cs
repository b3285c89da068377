using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Client.Common.Native;
using Client.Common.UI.UIHelpers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Common.UI.Behaviors.Airspace;

/// <summary>
/// Crops the HWND of a browser (WebView2) control to the visible area of its ancestor scroll viewer and enforces airspace reservations (see <see cref="Airspace"/>).
/// </summary>
/// <remarks>
/// <para>
/// Airspace is the constraint that a native child window is always drawn above any WPF content: <c>Panel.ZIndex</c> and render
/// transforms are of no help here, only setting the size and shape of the window itself, which is what this behavior does.
/// </para>
/// <para>
/// The browser HWND occupies the full layout slot. As soon as it extends beyond the visible area of the scroll ancestor, it starts
/// bleeding into adjacent content. Additionally, every WPF element that needs to render on top of the browser is marked as a reserved
/// area via a <see cref="AirspaceReservationCollection"/>: All reserved rects are cut out of the window region as rectangles.
/// </para>
/// </remarks>
public class AirspaceClipBehavior : BehaviorBase<FrameworkElement>
{
    /// <summary>
    /// Reused for the window's lifetime and remembers the last handle and region it applied, so an
    /// unchanged layout costs no native call.
    /// </summary>
    private readonly AirspaceRegionApplier regionApplier;
    /// <summary>
    /// Kept as a field and cleared on each update so that frequent layout passes do not allocate a
    /// new list every time.
    /// </summary>
    private readonly System.Collections.Generic.List<Rect> reservedRects = [];
    private Window? hostWindow;
    private ScrollViewer? scrollViewer;
    private ScrollContentPresenter? scrollViewport;
    private HwndHost? cachedHwndHost;
    /// <summary>
    /// Set while a region update is queued on the dispatcher, so a burst of layout events results
    /// in a single update.
    /// </summary>
    private bool updatePending;
    
    public AirspaceClipBehavior() : this(new AirspaceRegionApplier(new NativeInterop()))
    {
    }
    
    internal AirspaceClipBehavior(AirspaceRegionApplier regionApplier)
    {
        this.regionApplier = regionApplier ?? throw new System.ArgumentNullException(nameof(regionApplier));
    }
    
    protected override void Initialize()
    {
        AssociatedObject.Loaded += OnLoaded;
        AssociatedObject.Unloaded += OnUnloaded;
        AssociatedObject.LayoutUpdated += OnLayoutChanged;

        // Loaded has already fired when the behavior is attached to a loaded element, so the setup
        // has to run here as well.
        if (AssociatedObject.IsLoaded)
        {
            SetupAncestors();
            ScheduleUpdateRegionAsync().CrashOnFaulted();
        }
    }

    protected override void Uninitialize()
    {
        AssociatedObject.Loaded -= OnLoaded;
        AssociatedObject.Unloaded -= OnUnloaded;
        AssociatedObject.LayoutUpdated -= OnLayoutChanged;
        // Detaching releases the region and unsubscribes from the window and scroll viewer, the
        // same as unloading does.
        TearDownAncestors();
    }
    
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        SetupAncestors();
        ScheduleUpdateRegionAsync().CrashOnFaulted();
    }
    
    private void OnUnloaded(object sender, RoutedEventArgs e) => TearDownAncestors();
    
    private void OnLayoutChanged(object? sender, System.EventArgs e) => ScheduleUpdateRegionAsync().CrashOnFaulted();
    
    /// <summary>
    /// A window move or resize runs the update synchronously rather than through the dispatcher
    /// queue.
    /// </summary>
    private void OnWindowGeometryChanged(object? sender, System.EventArgs e) => UpdateRegion();
    
    /// <summary>
    /// Offsets the expensive region update to the end of the current dispatcher cycle, no matter how often WPF updates the layout.
    /// </summary>
    private async Task ScheduleUpdateRegionAsync()
    {
        VerifyAccess();

        // Returning while an update is pending merges repeated LayoutUpdated and ScrollChanged
        // events into one pass.
        if (AssociatedObject == null || updatePending)
        {
            return;
        }

        updatePending = true;
        // Render priority runs the update after the current layout pass is done, so the transforms
        // read final positions.
        await AssociatedObject.Dispatcher.BeginInvoke(DispatcherPriority.Render, ExecutePendingUpdate);
    }
    
    private void ExecutePendingUpdate()
    {
        // Cleared before the update so that a layout change raised during the update can schedule
        // another pass.
        updatePending = false;
        UpdateRegion();
    }
    
    private void SetupAncestors()
    {
        // Returns null when the element is not hosted in a Window; UpdateRegion then does nothing.
        hostWindow = Window.GetWindow(AssociatedObject);
        
        if (hostWindow != null)
        {
            hostWindow.LocationChanged += OnWindowGeometryChanged;
            hostWindow.SizeChanged += OnWindowGeometryChanged;
        }
        
        FindScrollAncestors();
        
        if (scrollViewer != null)
        {
            // Scrolling changes the visible part without a layout change of the browser itself, so
            // it also triggers an update.
            scrollViewer.ScrollChanged += OnLayoutChanged;
        }
    }
    
    private void TearDownAncestors()
    {
        // Only remove the region while the render handle still exists; otherwise just drop the remembered state.
        if ((cachedHwndHost?.Handle ?? System.IntPtr.Zero) != System.IntPtr.Zero)
        {
            regionApplier.Release();
        }
        else
        {
            regionApplier.Forget();
        }

        if (hostWindow != null)
        {
            hostWindow.LocationChanged -= OnWindowGeometryChanged;
            hostWindow.SizeChanged -= OnWindowGeometryChanged;
            hostWindow = null;
        }
        
        if (scrollViewer != null)
        {
            scrollViewer.ScrollChanged -= OnLayoutChanged;
            scrollViewer = null;
        }
        
        scrollViewport = null;
        cachedHwndHost = null;
        // Resetting this allows a later Loaded to schedule again even if the queued callback never
        // ran.
        updatePending = false;
    }
    
    private void FindScrollAncestors()
    {
        DependencyObject? current = VisualTreeHelper.GetParent(AssociatedObject);
        
        while (current != null)
        {
            // Takes the first presenter on the way up, which belongs to the closest scroll viewer,
            // and ignores presenters further out.
            if (scrollViewport == null && current is ScrollContentPresenter viewport)
            {
                scrollViewport = viewport;
            }
            
            if (current is ScrollViewer closestScrollViewer)
            {
                scrollViewer = closestScrollViewer;
                // Stops at the closest scroll viewer, so outer scroll viewers never clip the
                // browser.
                break;
            }
            
            current = VisualTreeHelper.GetParent(current);
        }
    }
    
    private void UpdateRegion()
    {
        VerifyAccess();
        
        // A hidden browser leaves its region unchanged until it becomes visible again.
        if (hostWindow == null || !AssociatedObject.IsVisible)
        {
            return;
        }
        
        HwndHost? hwndHost = GetOrFindHwndHost();
        
        if (hwndHost == null)
        {
            return;
        }
        
        System.IntPtr handle = hwndHost.Handle;
        
        if (handle == System.IntPtr.Zero)
        {
            // The render handle exists asynchronously; the next layout update will pick the new handle up automatically.
            cachedHwndHost = null;
            regionApplier.Forget();
            return;
        }
        
        // After the host has been moved to another tree, its region is dropped instead of being
        // computed against the wrong window.
        if (!hwndHost.IsDescendantOf(hostWindow))
        {
            cachedHwndHost = null;
            regionApplier.Release();
            return;
        }
        
        // Layout slot of the host in window coordinates, the reference space for the clip and for
        // every reservation.
        Rect slotRect = hwndHost.TransformToAncestor(hostWindow).TransformBounds(new Rect(hwndHost.RenderSize));
        
        // The region is set in device pixels, so the logical coordinates are scaled by the DPI of the presentation source.
        PresentationSource? source = PresentationSource.FromVisual(hwndHost) ?? PresentationSource.FromVisual(AssociatedObject);
        // M11 and M22 are the DPI scale factors, for example 1.5 at 144 DPI; Identity means a 1:1
        // fallback.
        Matrix compositionToDevice = source?.CompositionTarget?.TransformToDevice ?? Matrix.Identity;
        
        // Collected on every pass, so reservations that appear or are hidden take effect at the
        // next update.
        CollectReservedRects();
        AirspaceRegion desired = AirspaceRegionCalculator.Compute(slotRect, GetClipRect(slotRect), compositionToDevice.M11, compositionToDevice.M22, reservedRects);
        regionApplier.Apply(handle, desired);
    }
    
    /// <summary>
    /// Visible area of the browser in window coordinates: the viewport of the closest scroll viewer, or the slot itself when not hosted in one.
    /// </summary>
    private Rect GetClipRect(Rect slotRect)
    {
        // When the viewport has left the window tree, the browser is treated as fully visible
        // within its own slot.
        if (scrollViewport == null || !scrollViewport.IsDescendantOf(hostWindow))
        {
            return slotRect;
        }
        
        return scrollViewport.TransformToAncestor(hostWindow).TransformBounds(new Rect(scrollViewport.RenderSize));
    }

    /// <summary>
    /// Collects all reserved areas declared on the browser or its ancestors, expressed in window coordinates.
    /// Elements that are currently not displayed produce no rects, which removes the cutout automatically once they are hidden.
    /// </summary>
    private void CollectReservedRects()
    {
        reservedRects.Clear();
        
        // Walks from the browser itself up to the root, so reservations declared on any ancestor
        // apply to it.
        for (DependencyObject? current = AssociatedObject; current != null; current = VisualTreeHelper.GetParent(current))
        {
            AirspaceReservationCollection? collection = Airspace.FindReservations(current);
            
            if (collection == null)
            {
                continue;
            }
            
            foreach (AirspaceReservation reservation in collection)
            {
                reservation.AppendRectsTo(hostWindow, reservedRects);
            }
        }
    }
    
    private HwndHost? GetOrFindHwndHost()
    {
        if (cachedHwndHost != null)
        {
            return cachedHwndHost;
        }
        
        // Only the first HwndHost below the element is clipped; it is cached until the handle is
        // lost or the host is detached.
        HwndHost? hwndHost = DataBindingHelper.FindVisualChildren<HwndHost>(AssociatedObject).FirstOrDefault();
        
        if (hwndHost != null)
        {
            cachedHwndHost = hwndHost;
        }
        
        return hwndHost;
    }
}

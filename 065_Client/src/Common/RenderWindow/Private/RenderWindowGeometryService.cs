/*
 * Creates a borderless companion window that never takes activation, places it over an area
 * element of its owner window, and hosts video render surfaces in it. Show reads the native
 * handle, positions the window, makes the owner's background transparent, gets an IRenderService
 * keyed by that handle, and subscribes to owner and element events. Those events call
 * UpdatePositionAndSize to keep the window aligned with the area. The z-order service keeps the
 * window at background order relative to the owner. AttachVideo creates surfaces at positions
 * converted into render-window pixels, and their last set visibility is tracked in a dictionary.
 * Teardown runs PrepareClose, which unsubscribes and restores the owner background, then Close,
 * then Dispose for the render service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Services.Rendering;
using Client.Common.Native;
using Client.Common.UI;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using DpiChangedEventArgs = System.Windows.DpiChangedEventArgs;
using DpiChangedEventHandler = System.Windows.DpiChangedEventHandler;
using FlowDirection = System.Windows.FlowDirection;
using Point = System.Windows.Point;
using SizeChangedEventArgs = System.Windows.SizeChangedEventArgs;
using SizeChangedEventHandler = System.Windows.SizeChangedEventHandler;

namespace Client.Common.RenderWindow.Private
{
    /// <summary>
    ///     Each <see cref="System.Windows.Window" /> has 1 corresponding RenderWindow that has the same root DPI as the
    ///     <see cref="System.Windows.Window" />
    ///     The rendersurface position and sizes are calculated based on the root DPI of the owner.
    ///     The RenderWindow DPI Scale is always 1 and is not changed after we create it.
    /// </summary>
    internal class RenderWindowGeometryService : IRenderWindowGeometryService, IDisposable
    {
        /// <summary>
        /// SetRenderWindowStyle uses this Win32 extended-style index and these flags so the render
        /// window does not take activation and stays off the taskbar and Alt+Tab.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_APPWINDOW = 0x00040000;

        private readonly IZOrderService orderService;
        /// <summary>
        /// Builds the render service from the window's native handle, as a RenderWindowId, and the
        /// owner's saved background brush. Show calls it once.
        /// </summary>
        private readonly Func<RenderWindowId, SolidColorBrush, IRenderService> renderServiceProvider;
        /// <summary>
        /// GetAreaElementSize subtracts this inset from the area's size, and GetPosition uses its
        /// top-left as the origin inside the area element.
        /// </summary>
        private readonly Thickness margin;
        /// <summary>
        /// Holds the last visibility set for each attached surface. It also serves as the set of
        /// ids that SetVisibility accepts, so ids not created by AttachVideo are ignored there.
        /// </summary>
        private readonly IDictionary<RenderSurfaceId, bool> renderSurfaceVisibility = new Dictionary<RenderSurfaceId, bool>();
        private IRenderService renderService;
        /// <summary>
        /// Show captures the owner's background here before replacing it with Transparent, falling
        /// back to black when that background is not a SolidColorBrush. PrepareClose writes it
        /// back.
        /// </summary>
        private SolidColorBrush savedBackgroundColor;
        private Window renderWindow;
        private Window ownerWindow;
        private FrameworkElement areaElement;
        /// <summary>
        /// Show reads this handle, and every SetWindowPos call in this class moves or sizes the
        /// window through it.
        /// </summary>
        private IntPtr renderWindowHandle;

        #region Constructors

        public RenderWindowGeometryService( IZOrderService orderService, RenderWindowGeometryParameters parameters, Func<RenderWindowId, SolidColorBrush, IRenderService> renderServiceProvider )
        {
            this.orderService = orderService;
            this.renderServiceProvider = renderServiceProvider;
            ownerWindow = parameters.OwnerWindow;
            areaElement = parameters.ElementAttachedTo;
            margin = parameters.Margin;

            // The 10x10 size is only initial; UpdatePositionAndSize replaces it with the area
            // element's pixel size and position.
            renderWindow = new Window
            {
                Title = $"RenderWindow - {ownerWindow.Title}",
                Background = parameters.Background,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.Manual,
                FlowDirection = FlowDirection.LeftToRight,
                Width = 10,
                Height = 10,
                Focusable = false,
                ShowActivated = false,
                ShowInTaskbar = false,
                Topmost = false
            };

            // EnsureHandle inside SetRenderWindowStyle creates the native window now, so the
            // extended style is already set when the window is first shown.
            SetRenderWindowStyle();

            // Giving the render window the owner's DPI as its root DPI makes the point-to-pixel
            // conversions in AttachVideo match the owner. OnDpiChanged keeps the two in step.
            VisualTreeHelper.SetRootDpi( renderWindow, VisualTreeHelper.GetDpi( ownerWindow ) );
        }

        #endregion

        /// <summary>
        /// Must run before the surface and visibility members, because it assigns
        /// renderWindowHandle and renderService, which they use.
        /// </summary>
        public IRenderService Show()
        {
            // The handle already exists because the constructor forced its creation, so it is
            // valid before the window is shown.
            var render = new WindowInteropHelper(renderWindow);
            renderWindowHandle = render.Handle;

            // Places the window before it appears. The queued call below repeats this once layout
            // has settled.
            UpdatePositionAndSize();

            savedBackgroundColor = ownerWindow.Background as SolidColorBrush ??
                                   Brushes.Black;

            renderWindow.Show();
            // Runs at ContextIdle, after pending layout work, so the area element has its final
            // size. Only then is the owner made transparent, so the render window kept behind it
            // shows through.
            renderWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ownerWindow != null)
                {
                    UpdatePositionAndSize();
                    ownerWindow.Background = Brushes.Transparent;
                }
                else
                {
                    Log.Warn("Cannot set background: Owner Window is null");
                }
            }), DispatcherPriority.ContextIdle);

            // The native handle's value becomes the render window id passed to the provider.
            RenderWindowId id = (RenderWindowId)(int) renderWindowHandle;
            renderService = renderServiceProvider(id, savedBackgroundColor);


            // Returns focus to the owner after the render window has been shown.
            ownerWindow.Focus();
            ownerWindow.Closed += HandleOwnerWindowClosed;
            ownerWindow.LocationChanged += HandleOwnerWindowLocationChanged;
            ownerWindow.StateChanged += OwnerWindowOnStateChanged;
            ownerWindow.DpiChanged += OnDpiChanged;
            areaElement.SizeChanged += HandleAreaElementSizeChanged;
            renderWindow.Activated += RenderWindowOnActivated;

            // Keeps the render window at background z-order relative to the owner until
            // Unsubscribe calls StopAssuringZOrder.
            orderService.StartAssuringZOrder( renderWindow, ownerWindow, ZOrder.Background );

            // On a ChromeWindow owner, changes to borders or to min/max info can move the area
            // element, so these events queue a position update.
            ChromeWindow ownerAsChromeWindow = ownerWindow as ChromeWindow;
            if (ownerAsChromeWindow != null)
            {
                ownerAsChromeWindow.ShowBordersChanged       += OnShowBordersChanged;
                ownerAsChromeWindow.MinMaxInfoChanged        += ChromeWindowOnMinMaxInfoChanged;
            }

            return renderService;
        }

        /// <summary>
        /// Queued rather than run inline, so the update executes after the current event handler
        /// has returned.
        /// </summary>
        private void ChromeWindowOnMinMaxInfoChanged(object sender, EventArgs eventArgs)
        {
            ownerWindow.Dispatcher.BeginInvoke( new Action( UpdatePositionAndSize ) );
        }

        /// <summary>
        /// RenderWindowService calls this once per render window before Close, even when the close
        /// is deferred because surfaces remain.
        /// </summary>
        public void PrepareClose()
        {
            Unsubscribe();
            ownerWindow.Background = savedBackgroundColor;
        }

        /// <summary>
        /// WPF throws InvalidOperationException when Close is called on a window that is already
        /// closing. That exception is logged instead of propagated.
        /// </summary>
        public void Close()
        {
            try
            {
                renderWindow.Close();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error($"Trying to close a closing window {ex}");
            }
        }

        /// <summary>
        /// If the render window is activated anyway, activation is handed straight back to the
        /// owner.
        /// </summary>
        private void RenderWindowOnActivated(object sender, EventArgs eventArgs)
        {
            ownerWindow?.Activate();
        }

        private void OnShowBordersChanged(object sender, EventArgs eventArgs)
        {
            ownerWindow.Dispatcher.BeginInvoke( new Action( UpdatePositionAndSize ) );
        }

        /// <summary>
        /// Updates at once and again at ContextIdle, so the size used matches the layout produced
        /// for the new window state.
        /// </summary>
        private void OwnerWindowOnStateChanged( object sender, EventArgs eventArgs )
        {
            Log.Debug( "{0} changed window state to {1}", ownerWindow.Title, ownerWindow.WindowState );

            UpdatePositionAndSize();

            ownerWindow.Dispatcher.BeginInvoke( new Action( UpdatePositionAndSize ), DispatcherPriority.ContextIdle );
        }

        /// <summary>
        /// Root DPI is updated before the resize, so later conversions against the render window
        /// use the new DPI.
        /// </summary>
        private void OnDpiChanged( object sender, DpiChangedEventArgs e )
        {
            VisualTreeHelper.SetRootDpi( renderWindow, e.NewDpi );
            UpdatePositionAndSize();
        }

        private void HandleAreaElementSizeChanged( object sender, SizeChangedEventArgs args )
        {
            UpdatePositionAndSize();
        }

        /// <summary>
        /// Moves the window only. SWP_NOSIZE makes SetWindowPos ignore the zero width and height
        /// passed below.
        /// </summary>
        private void HandleOwnerWindowLocationChanged(object sender, EventArgs eventArgs)
        {
            uint flags = NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOACTIVATE;

            Point pos = GetPosition();

            NativeMethods.SetWindowPos( renderWindowHandle, IntPtr.Zero, (int) pos.X, (int) pos.Y, 0, 0, flags );
        }

        /// <summary>
        /// Drops every subscription and the z-order tracking, then closes the render window.
        /// </summary>
        private void HandleOwnerWindowClosed( object sender, EventArgs e )
        {
            Log.Debug( "ControlEvent - Owner window closed, closing render window" );
            Unsubscribe();
            renderWindow.Close();
        }

        /// <summary>
        /// The null checks let this run after Dispose has cleared the fields. Removing a handler
        /// that is no longer attached does nothing.
        /// </summary>
        private void Unsubscribe()
        {
            orderService.StopAssuringZOrder();
            if (renderWindow != null)
            {
                renderWindow.Activated -= RenderWindowOnActivated;
            }
            
            if (ownerWindow != null)
            {

                ownerWindow.Closed              -= HandleOwnerWindowClosed;
                ownerWindow.LocationChanged     -= HandleOwnerWindowLocationChanged;
                ownerWindow.StateChanged        -= OwnerWindowOnStateChanged;
                ownerWindow.DpiChanged          -= OnDpiChanged;

                ChromeWindow ownerAsChromeWindow = ownerWindow as ChromeWindow;
                if (ownerAsChromeWindow != null)
                {
                    ownerAsChromeWindow.ShowBordersChanged -= OnShowBordersChanged;
                    ownerAsChromeWindow.MinMaxInfoChanged -= ChromeWindowOnMinMaxInfoChanged;
                }
            }

            if (areaElement != null)
            {
                areaElement.SizeChanged -= HandleAreaElementSizeChanged;
            }
        }

        /// <summary>
        /// Subtracts the margins in points, then converts the result to device pixels through the
        /// owner. For example, an 800x600 area with a margin of 10 on each side becomes 780x580
        /// points before conversion.
        /// </summary>
        private Size GetAreaElementSize(double width, double height)
        {
            Size size = new Size(width, height);

            size.Width -= margin.Left + margin.Right;
            size.Height -= margin.Top + margin.Bottom;

            // Point units to screen pixels (real pixels, screen space)
            return ownerWindow.PointSizeToPixelSize(size);
        }

        /// <summary>
        /// Returns the screen point of the area's top-left corner inside the margin. If
        /// PointToScreen throws because the element has no presentation source, it returns (0,0).
        /// </summary>
        private Point GetPosition()
        {
            Point pos = new Point( 0, 0 );

            try
            {
                pos = areaElement.PointToScreen( new Point( margin.Left, margin.Top ) );
            }
            catch(InvalidOperationException ex)
            {
                Log.Debug( ex );
                return pos;
            }

            // In right-to-left layout the logical origin lies at the element's right edge, so the
            // point is shifted left by the element's width. The shift is skipped when the area is
            // the owner window itself.
            if (areaElement.FlowDirection == FlowDirection.RightToLeft &&
                !ReferenceEquals( ownerWindow, areaElement ))
            {
                pos.Offset( -areaElement.ActualWidth, 0 );
            }

            return pos;
        }

        private void SetRenderWindowStyle()
        {
            WindowInteropHelper helper = new WindowInteropHelper(renderWindow);
            helper.EnsureHandle();
            IntPtr handle = helper.Handle;


            // Sets the no-activate and tool-window bits and clears the app-window bit, leaving
            // every other extended style bit unchanged.
            int exStyle = (int)NativeMethods.GetWindowLongPtr(handle, GWL_EXSTYLE);
            exStyle |= WS_EX_NOACTIVATE;
            exStyle |= WS_EX_TOOLWINDOW;
            exStyle &= (~WS_EX_APPWINDOW);

            NativeMethods.SetWindowLongPtr(handle, GWL_EXSTYLE, new IntPtr(exStyle));
        }

        [SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "renderService", Justification = "We are disposing it...." )]
        public void Dispose()
        {
            renderService?.Dispose();
            renderService = null;
            ownerWindow = null;
            areaElement = null;
            renderWindow = null;
        }

        /// <summary>
        /// Returns null when the placeholder has no presentation source. Otherwise the position
        /// goes from screen, to render-window points, through the right-to-left shift, to
        /// render-window pixels, so the surface is placed relative to the render window's own
        /// origin.
        /// </summary>
        public RenderSurfaceId AttachVideo( FrameworkElement placeholder )
        {
            Size size = placeholder.GetPixelSize();
            Point pos;
            try
            {
                pos = placeholder.PointToScreen( new Point( 0, 0 ) );
            }
            catch ( InvalidOperationException ex)
            {
                Log.Debug( ex );
                return null;
            }

            pos = renderWindow.PointFromScreen( pos );

            if ( placeholder.FlowDirection == FlowDirection.RightToLeft )
            {
                pos.Offset( -placeholder.ActualWidth, 0 );
            }
            pos = DpiExtension.PointToPixel( renderWindow, pos );

            RenderSurfaceId id = renderService.CreateRenderSurface( pos, size );
            Log.Debug( "Render Surface Attached: {0}", id );

            // The id is recorded before SetVisibility, which ignores unknown ids, so the
            // placeholder's initial visibility reaches the render service.
            renderSurfaceVisibility.Add( id, placeholder.IsVisible );
            SetVisibility( id, placeholder.IsVisible );

            return id;
        }

        /// <summary>
        /// Removes the surface from the render service first, then forgets its tracked visibility.
        /// </summary>
        public void DetachVideo( RenderSurfaceId id )
        {
            renderService.RemoveRenderSurface( id );

            Log.Debug( "Render surface detached: {0}", id );
            renderSurfaceVisibility.Remove( id );
        }

        /// <summary>
        /// Ignores ids that were not attached here or have already been detached.
        /// </summary>
        public void SetVisibility( RenderSurfaceId id, bool visible )
        {
            if (!renderSurfaceVisibility.ContainsKey( id ))
            {
                return;
            }

            renderSurfaceVisibility[id] = visible;

            renderService.SetSurfaceVisibility( id, visible );
        }

        /// <summary>
        /// Asks the render service directly rather than reading renderSurfaceVisibility.
        /// </summary>
        public bool GetVisibility( RenderSurfaceId id )
        {
            return renderService.IsSurfaceVisible( id );
        }

        /// <summary>
        /// Skips placeholders that are null, not loaded or without a presentation source, because
        /// PointToScreen needs a presentation source.
        /// </summary>
        public void UpdatePositionAndSize( RenderSurfaceId id, FrameworkElement placeholder )
        {
            if (placeholder == null || placeholder.IsLoaded == false || PresentationSource.FromVisual( placeholder ) == null)
            {
                Log.Debug( "Unable to update position and size for {0}, not connected to visual or loaded.", id);
                return;
            }

            Size size = placeholder.GetPixelSize();
            Point pos;
            try
            {
                pos = placeholder.PointToScreen(new Point( 0,  0 ));
            }
            catch ( InvalidOperationException ex)
            {
                Log.Debug( ex );
                return;
            }

            // Like AttachVideo, converts to render-window space before the right-to-left offset;
            // both offset by ActualWidth in points.
            pos = renderWindow.PointFromScreen( pos );

            if (placeholder.FlowDirection == FlowDirection.RightToLeft)
            {
                pos.Offset( -placeholder.ActualWidth, 0 );
            }

            pos = DpiExtension.PointToPixel( renderWindow, pos );

            renderService.SetRenderSurfaceGeometry( id, pos, size );
        }

        /// <summary>
        /// Moves and resizes the whole render window over the area element. Until the element is
        /// loaded it does nothing, since its ActualWidth and ActualHeight are not yet laid out.
        /// </summary>
        public void UpdatePositionAndSize()
        {
            if (areaElement.IsLoaded == false)
            {
                return;
            }

            Size size = GetAreaElementSize( areaElement.ActualWidth, areaElement.ActualHeight );
            Point pos = GetPosition();

            UInt32 flags = NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOACTIVATE;

            // The int casts drop fractional pixels from both the position and the size.
            NativeMethods.SetWindowPos( renderWindowHandle, IntPtr.Zero, (int)pos.X, (int)pos.Y, (int)size.Width, (int)size.Height, flags );
        }

        /// <summary>
        /// Like UpdatePositionAndSize, it does nothing until the area element is loaded.
        /// </summary>
        public void ForceZOrder()
        {
            if (areaElement.IsLoaded == false)
            {
                return;
            }

            orderService.ForceZOrder();
        }
    }
}

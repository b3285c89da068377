using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.MediaEngine.Streaming;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.MediaStreaming;
using Client.Common.UI;
using UriEncryptionObscureService = Telvonex.MediaEngine.UI.Private.UriEncryptionObscureService;

namespace Client.Common.RenderWindow
{
	/// <summary>
	/// Attaches a render surface to the panel once it is connected to a presentation source. It
	/// keeps the surface's position, size and visibility in step with the panel and detaches it on
	/// unload. The surface id and the video size in device-independent units are pushed back to
	/// bindings.
	/// </summary>
	public class AttachVideoBehavior : BehaviorBase<Panel>
	{
		#region Services

		private readonly IRenderWindowService renderWindowService;
		private readonly IDispatcherService dispatcherService;

		#endregion

		#region Dependency properties

		/// <summary>
		/// Two-way by default so the id assigned on attach flows back to the bound source. It is
		/// reset to null on unload.
		/// </summary>
		private static readonly DependencyProperty RenderSurfaceIdProperty = DependencyProperty.Register(
			nameof( RenderSurfaceId ),
			typeof( RenderSurfaceId ),
			typeof( AttachVideoBehavior ),
			new FrameworkPropertyMetadata
				{
					BindsTwoWayByDefault = true,
					DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				} );

		private static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register(
			nameof( StreamController ),
			typeof( IStreamController ),
			typeof( AttachVideoBehavior ),
			new FrameworkPropertyMetadata( OnStreamControllerValueChanged )
				{
					BindsTwoWayByDefault = true
				} );

		/// <summary>
		/// Two-way by default so the computed size reaches the bound source as soon as it is set.
		/// </summary>
		private static readonly DependencyProperty VideoSurfaceSizeProperty = DependencyProperty.Register(
			nameof( VideoSurfaceSize ),
			typeof( Size ),
			typeof( AttachVideoBehavior ),
			new FrameworkPropertyMetadata
				{
					BindsTwoWayByDefault = true,
					DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				} );

		#endregion

		#region Fields

		private RenderSurfaceId renderSurfaceId;

		/// <summary>
		/// Set on Unloaded and cleared on Loaded. Queued dispatcher and background work checks it,
		/// so work queued before an unload does nothing afterwards.
		/// </summary>
		private bool isClosing;

		private Window owner;

		#endregion

		#region Constructor

		public AttachVideoBehavior()
		{
			this.renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
			this.dispatcherService = ServiceResolver.Resolve<IDispatcherService>();
		}

		#endregion

		#region Properties

		public RenderSurfaceId RenderSurfaceId
		{
			get => (RenderSurfaceId)GetValue( RenderSurfaceIdProperty );
			set => SetValue( RenderSurfaceIdProperty, value );
		}

		public IStreamController StreamController
		{
			get => (IStreamController)GetValue( StreamControllerProperty );
			set => SetValue( StreamControllerProperty, value );
		}

		public Size VideoSurfaceSize
		{
			get => (Size)GetValue( VideoSurfaceSizeProperty );
			set => SetValue( VideoSurfaceSizeProperty, value );
		}

		#endregion

		#region Overrides

		[SuppressMessage( "Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges",
			Justification = "We don't want a 1 second timer" )]
		protected override void Initialize()
		{
			this.AssociatedObject.Loaded += this.AssociatedObjectOnLoaded;
			this.AssociatedObject.Unloaded += this.AssociatedObjectOnUnloaded;
			this.AssociatedObject.SizeChanged += this.OnSizeChanged;
			this.AssociatedObject.IsVisibleChanged += this.OnIsVisibleChanged;

			// Loaded does not fire again for an element that is already loaded, so the handler is
			// run directly.
			if( this.AssociatedObject.IsLoaded )
			{
				this.AssociatedObjectOnLoaded( this, new EventArgs() );
			}
		}

		protected override void Uninitialize()
		{
			this.AssociatedObject.Loaded -= this.AssociatedObjectOnLoaded;
			this.AssociatedObject.Unloaded -= this.AssociatedObjectOnUnloaded;
			this.AssociatedObject.SizeChanged -= this.OnSizeChanged;
			this.AssociatedObject.IsVisibleChanged -= this.OnIsVisibleChanged;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs on the UI thread because the render window service is given the panel itself.
		/// </summary>
		private Task UpdatePositionAndSizeAsync()
		{
			if( this.isClosing )
			{
				return Task.CompletedTask;
			}

			return this.dispatcherService.DispatchOnUIThreadAsync( () =>
				{
					if( this.renderSurfaceId == null || this.isClosing || this.AssociatedObject == null )
					{
						return;
					}

					Log.Debug( "Updating position and size for rendersurface: {0} - {1}",
						this.renderSurfaceId, this.GetSourceWithObscuredEncryption() );

					this.renderWindowService.UpdatePositionAndSize( this.renderSurfaceId, this.AssociatedObject );

					if( this.StreamController == null )
					{
						return;
					}

					this.UpdateVideoSurfaceSizeAsync().FailOnFaulted();
				} );
		}

		private string GetSourceWithObscuredEncryption()
		{
			return UriEncryptionObscureService.GetSourceWithObscuredEncryption( StreamController?.Source );
		}

		/// <summary>
		/// Updates the video surface size.
		/// </summary>
		/// <returns>A task that represents the asynchronous update.</returns>
		private Task UpdateVideoSurfaceSizeAsync()
		{
			if( this.StreamController == null || this.isClosing || this.AssociatedObject == null )
			{
				return Task.CompletedTask;
			}

			IStreamController streamController = this.StreamController;

			// The call of StreamController.DestinationRectangle must not 
			// be executed on the dispatcher thread - otherwise this thread will be frozen
			// because downstreaming will query the dispatcher.
			// We may be waiting, if we would run inside dispatcher lock.

			// Furthermore ensure to reenter the dispatcher because if we would stay
			// on current thread and the DestinationRectangle would be updated
			// the function UpdateVideoSurfaceSize() would be started while a downstreaming
			// operation in a downstreaming thread is waiting for the dispatcher lock to return
			// the DestinationRectangle. Kind of a synchronization deadlock.
			// ContextIdle: Indicates that processing should occur when the dispatcher's event
			// queue is empty
			return Task.Run( () =>
				{
					if( this.isClosing )
					{
						return;
					}

					Rect destinationRectangle = streamController.DestinationRectangle;
					// A negative width or height is not pushed to VideoSurfaceSize.
					if( destinationRectangle.Width < 0 || destinationRectangle.Height < 0 )
					{
						return;
					}

					this.Dispatcher.BeginInvoke( new Action( () =>
						{
							if( this.AssociatedObject == null )
							{
								return;
							}

							this.UpdateVideoSurfaceSize( destinationRectangle );
						} ), DispatcherPriority.ContextIdle );
				} );
		}

		private void AssociatedObjectOnLoaded( object sender, EventArgs args )
		{
			// Cleared before queuing the attach so a reload after an unload can attach again.
			this.isClosing = false;

			this.owner = Window.GetWindow( this.AssociatedObject );
			if( this.owner != null )
			{
				this.owner.DpiChanged += this.OwnerOnDpiChanged;
			}

			this.dispatcherService.BeginDispatchOnUIThread( () =>
				{
					if (this.isClosing)
					{
						Log.Debug("Unable to AttachVideo since control no longer loaded.");
						return;
					}

					// if we are not connected to the UI (PresentationSource.FromVisual == null)
					// AttachVideoWindow will fail. We will however attach eventually when 
					// the parent is set
					if( PresentationSource.FromVisual( this.AssociatedObject ) == null )
					{
						Log.Debug( "Unable to AttachVideo since PresentationSource is not connected." );
						return;
					}

					// Kept in the field as well as the property. Clearing the property on unload
					// then does not lose the id the queued detach needs.
					this.renderSurfaceId = this.renderWindowService.AttachVideo( this.AssociatedObject );
					this.RenderSurfaceId = this.renderSurfaceId;
				}, DispatcherPriority.ContextIdle );
		}

		private void AssociatedObjectOnUnloaded(object sender, RoutedEventArgs args)
		{
			this.isClosing = true;

			if( this.owner != null )
			{
				this.owner.DpiChanged -= this.OwnerOnDpiChanged;
			}

			// Only the bound id is cleared here. The field keeps the id until the queued detach
			// has used it.
			this.RenderSurfaceId = null;
			this.owner = null;

			// with the use of window attached render parent we should not query windows API in case video is not attached.
			// as this will result in an exception.
			this.dispatcherService.BeginDispatchOnUIThread( () =>
				{
					if( this.renderSurfaceId == null )
					{
						Log.Debug( "Unable to DetachVideo since rendersurface is null." );
						return;
					}

					// The controller is cleared before the surface is detached.
					this.StreamController = null;
					this.renderWindowService.DetachVideo( this.renderSurfaceId );
					this.renderSurfaceId = null;
				}, DispatcherPriority.ContextIdle );
		}

		private void OwnerOnDpiChanged(object sender, DpiChangedEventArgs e)
		{
			this.UpdatePositionAndSizeAsync().FailOnFaulted();
		}

		private void UpdateVideoSurfaceSize(Rect destinationRectangle)
		{
			// Only Rect.Empty is skipped. A zero-sized rectangle still sets VideoSurfaceSize to
			// zero.
			if (destinationRectangle.IsEmpty)
			{
				return;
			}

			// Converts pixels to device-independent units per telvonex. If GetDpi returns a scale of
			// 1.5 on both axes, a 1920 x 1080 rectangle gives 1280 x 720.
			Size dpi = this.AssociatedObject.GetDpi();
			this.VideoSurfaceSize = new Size(destinationRectangle.Width/ dpi.Width,
				destinationRectangle.Height/ dpi.Height);
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			// skip if we aren't loaded (AttachVideo not called), closing, we don't have a render surface 
			// id or don't have a window (AttachVideo failed)
			if( this.renderSurfaceId == null || !this.AssociatedObject.IsLoaded || this.isClosing )
			{
				return;
			}

			bool isVisible = (bool)args.NewValue;

			// if the new value is visible, no need to delay
			if( isVisible )
			{
				// Showing is applied at once so video appears together with the panel.
				this.renderWindowService.SetVisibility( this.renderSurfaceId, true );
				return;
			}

			// we want to set visibility to false after the change of isVisible has been processed
			this.dispatcherService.BeginDispatchOnUIThread( () =>
				{
					// Rechecks visibility because the panel may have become visible again before
					// this ran. A quick hide and show must not leave the video hidden.
					if( this.AssociatedObject.IsVisible || this.renderSurfaceId == null )
					{
						return;
					}

					this.renderWindowService.SetVisibility( this.renderSurfaceId, false );
				}, DispatcherPriority.Render );
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs args)
		{
			// A zero size, such as a collapsed panel, and an unchanged size leave the surface
			// where it was.
			if( this.renderSurfaceId == null || args.NewSize == args.PreviousSize || args.NewSize == new Size( 0, 0 ) )
			{
				return;
			}

			this.UpdatePositionAndSizeAsync().FailOnFaulted();
		}

		private static void OnStreamControllerValueChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			IStreamController newStreamController = args.NewValue as IStreamController;
			AttachVideoBehavior attachVideoBehavior = ( AttachVideoBehavior ) obj;
			// Only a non-null controller triggers a size update. Clearing the controller leaves
			// VideoSurfaceSize at its last value.
			if( newStreamController == null
				|| attachVideoBehavior?.AssociatedObject == null )
			{
				return;
			}

			attachVideoBehavior.UpdateVideoSurfaceSizeAsync().FailOnFaulted();
		}

		#endregion
	}
}

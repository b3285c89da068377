/*
 * Ties a render window to the Window that hosts the associated element. On load it records the
 * owner window and queues AttachRenderWindow at ContextIdle priority with the element, window,
 * Background and Margin. On unload it aborts an attach that is still queued, and detaches only
 * when the service reports a render window attached to that window.
 */
using Telvonex.DependencyInjection;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Telvonex.UI.Mvvm;

namespace Client.Common.RenderWindow
{
	public class AttachRenderWindowBehavior : BehaviorBase<FrameworkElement>
	{
		private readonly IRenderWindowService renderWindowService;
		/// <summary>
		/// Key for IsRenderWindowAttached and DetachRenderWindow; it is reset to null only after a
		/// detach.
		/// </summary>
		private Window ownerWindow;
		/// <summary>
		/// Kept so OnUnloaded can abort an attach that has not run yet.
		/// </summary>
		private DispatcherOperation pendingAttach;

		public AttachRenderWindowBehavior()
		{
			this.renderWindowService = ServiceResolver.Resolve<IRenderWindowService>();
		}

		#region DependencyProperty bindings

		public static readonly DependencyProperty BackgroundProperty =
			DependencyProperty.Register(
			nameof( Background ),
			typeof( Brush ),
			typeof( AttachRenderWindowBehavior ),
			new FrameworkPropertyMetadata( Brushes.Black ) );

		public Brush Background
		{
			get => ( Brush ) this.GetValue( BackgroundProperty );
			set => this.SetValue( BackgroundProperty, value );
		}

		public static readonly DependencyProperty MarginProperty =
			DependencyProperty.Register(
				nameof(Margin),
				typeof(Thickness),
				typeof(AttachRenderWindowBehavior),
				new PropertyMetadata(new Thickness(0)));

		public Thickness Margin
		{
			get => (Thickness)GetValue( MarginProperty );
			set => SetValue( MarginProperty, value );
		}

		#endregion

		#region Overrides

		protected override void Initialize()
		{
			this.AssociatedObject.Loaded += this.OnLoaded;
			this.AssociatedObject.Unloaded += this.OnUnloaded;

			// Loaded is not raised again for an element that is already loaded, so the handler is
			// called directly.
			if( this.AssociatedObject.IsLoaded )
			{
				this.OnLoaded( this, new RoutedEventArgs() );
			}
		}

		protected override void Uninitialize()
		{
			this.AssociatedObject.Loaded -= this.OnLoaded;
			this.AssociatedObject.Unloaded -= this.OnUnloaded;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Background and Margin are read when the queued action runs, not when this handler runs,
		/// so later changes made before then are the ones used.
		/// </summary>
		private void OnLoaded( object sender, RoutedEventArgs args )
		{
			this.ownerWindow = Window.GetWindow( this.AssociatedObject );

			// setting the window parent makes the GetWindowRect (which is used to resize the window to the 
			// size and position of the control to which we are attached), fail - therefore we update the 
			// parent in the next UI cycle.
			this.pendingAttach = this.Dispatcher.BeginInvoke( new Action( () => 
				this.renderWindowService.AttachRenderWindow( 
					new RenderWindowGeometryParameters(
						this.AssociatedObject, 
						this.ownerWindow, 
						this.Background, 
						this.Margin ) ) ), 
				DispatcherPriority.ContextIdle );
		}

		private void OnUnloaded( object sender, RoutedEventArgs args )
		{
			this.pendingAttach?.Abort();
			this.pendingAttach = null;
			// With no recorded window or no attached render window there is nothing to detach, and
			// ownerWindow is left as is.
			if( this.ownerWindow == null
				|| !this.renderWindowService.IsRenderWindowAttached( this.ownerWindow ) )
			{
				return;
			}
			this.renderWindowService.DetachRenderWindow( this.ownerWindow );
			this.ownerWindow = null;
		}

		#endregion
	}
}

/*
 * Passes a view to the hotspot service when the user clicks it once, touches it, or presses Return
 * on it, while hotspot navigation is enabled. Mouse and touch walk up from the hit element to the
 * nearest ViewBase data context. Return uses only the focused element's own DataContext. Aux
 * device map items, container views and views already in a hotspot are ignored.
 */
namespace Client.Views.Navigation.Private.Behaviors
{
	using System.Windows;
	using System.Windows.Input;
	using Telvonex.DependencyInjection;
	using Telvonex.UI.Mvvm;
	using Client.Common.UI.UIHelpers;
	using Client.Tabs;
	using Client.Views.Map;
	using Client.Views.Map.AuxDevices;

	internal class SingleClickHotSpotBehavior : BehaviorBase<FrameworkElement>
	{
		private static readonly DependencyProperty NavigatedViewProperty =
			DependencyProperty.Register(nameof(NavigatedView), typeof(ViewBase), typeof(SingleClickHotSpotBehavior));

		private readonly IHotSpotService hotSpotService;

		public SingleClickHotSpotBehavior()
		{
			this.hotSpotService = ServiceResolver.Resolve<IHotSpotService>();
		}

		/// <summary>
		/// The setter uses SetCurrentValue, so a binding on NavigatedView is kept instead of being
		/// replaced by the assigned value.
		/// </summary>
		public ViewBase? NavigatedView
		{
			get => (ViewBase?)this.GetValue(NavigatedViewProperty);
			set => this.SetCurrentValue(NavigatedViewProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Uses the tunnelling preview event, so the handler runs before the element under the
			// pointer handles the press.
			this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnMouseLeftButtonUp;
			this.AssociatedObject.PreviewKeyDown += this.OnKeyDown;
			this.AssociatedObject.TouchDown += this.OnTouchDown;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnMouseLeftButtonUp;
			this.AssociatedObject.PreviewKeyDown -= this.OnKeyDown;
			this.AssociatedObject.TouchDown -= this.OnTouchDown;
		}

		private bool IsEnabled()
		{
			return (this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigationConfiguration.IsHotspotNavigationEnabled ?? false;
		}

		private void OnKeyDown(object? sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return || !this.IsEnabled())
			{
				return;
			}

			// No walk up the tree here; the focused element itself must carry a ViewBase data
			// context.
			if (!(e.OriginalSource is FrameworkElement element)
				|| element.DataContext is not ViewBase viewModel)
			{
				return;
			}

			this.PerformHotspotNavigation(viewModel);
		}

		private void OnTouchDown(object? sender, TouchEventArgs e)
		{
			this.TryPerformHotspotNavigation(e.OriginalSource as FrameworkElement);
		}

		private void OnMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
		{
			// Double clicks (ClickCount 2 or more) are ignored, and so are clicks before
			// NavigatedView has been set.
			if (e.ClickCount != 1 || this.NavigatedView == null)
			{
				return;
			}

			this.TryPerformHotspotNavigation(e.OriginalSource as FrameworkElement);
		}

		private void TryPerformHotspotNavigation(DependencyObject? o)
		{
			if (o == null || !this.IsEnabled())
			{
				return;
			}

			ViewBase? viewModel = o.FindDataContextParent<ViewBase>();
			this.PerformHotspotNavigation(viewModel);
		}

		/// <summary>
		/// Shared by all three inputs. A null view arrives when no ViewBase was found above the
		/// touched or clicked element.
		/// </summary>
		private void PerformHotspotNavigation(ViewBase? view)
		{
			if (view == null || view is AuxDeviceMapItemViewModel || view is ContainerViewBase || view.IsInHotSpot)
			{
				return;
			}

			this.hotSpotService.UpdateHotspot(view);
		}
	}
}

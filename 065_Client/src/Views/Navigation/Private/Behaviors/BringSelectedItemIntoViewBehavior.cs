/*
 * Scrolls the attached element into view when its bindable IsSelected flag turns true, and also in
 * Initialize if the flag is already true at that point.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Private.Behaviors
{
	public class BringSelectedItemIntoViewBehavior : BehaviorBase<FrameworkElement>
	{
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
			nameof(IsSelected), typeof(bool), typeof(BringSelectedItemIntoViewBehavior), new PropertyMetadata(OnIsSelectedChanged));

		public bool IsSelected
		{
			get => (bool) GetValue(IsSelectedProperty);
			set => SetValue(IsSelectedProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();

			if (IsSelected)
				AssociatedObject.BringIntoView();
		}

		private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var behavior = (BringSelectedItemIntoViewBehavior) d;
			// A change that arrives before an element is attached is skipped here; Initialize
			// brings the element into view later if IsSelected is still true.
			if (behavior.AssociatedObject == null)
				return;

			if ((bool) e.NewValue)
				behavior.AssociatedObject.BringIntoView();
		}
	}
}

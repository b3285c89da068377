/*
 * Shows or hides the attached element depending on whether its width scaled by Factor, plus a
 * sibling's width, fits within the container width. A change to the container or sibling width
 * re-runs the check. Factor has no change callback, so a new Factor only applies on the next width
 * change.
 */
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Recording.WorkspaceRecordings.Playback
{
	public class ResponsiveWidthBehavior : BehaviorBase<FrameworkElement>
	{
		public static readonly DependencyProperty ContainerElementWidthProperty = DependencyProperty.Register("ContainerElementWidth", typeof(double), typeof(ResponsiveWidthBehavior), new PropertyMetadata(OnContainerElementWidthChanged));

		public static readonly DependencyProperty SiblingElementWidthProperty = DependencyProperty.Register("SiblingElementWidth", typeof(double), typeof(ResponsiveWidthBehavior), new PropertyMetadata(OnSiblingElementWidthChanged));

		public static readonly DependencyProperty FactorProperty = DependencyProperty.Register("Factor", typeof(double), typeof(ResponsiveWidthBehavior));
        public ResponsiveWidthBehavior()
        {
        }

        public double ContainerElementWidth
		{
			get
			{
				return (double)GetValue(ContainerElementWidthProperty);
			}
			set
			{
				SetValue(ContainerElementWidthProperty, value);
			}
		}

		public double SiblingElementWidth
		{
			get
			{
				return (double)GetValue(SiblingElementWidthProperty);
			}
			set
			{
				SetValue(SiblingElementWidthProperty, value);
			}
		}

		public double Factor
		{
			get
			{
				return (double)GetValue(FactorProperty);
			}
			set
			{
				SetValue(FactorProperty, value);
			}
		}

		private static void OnContainerElementWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ResponsiveWidthBehavior responsiveWidthBehavior = (ResponsiveWidthBehavior)d;
			responsiveWidthBehavior.Invalidate();
		}

		private static void OnSiblingElementWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ResponsiveWidthBehavior responsiveWidthBehavior = (ResponsiveWidthBehavior)d;
			responsiveWidthBehavior.Invalidate();
		}

		private void Invalidate()
		{
			// Example: ActualWidth 100, Factor 2, sibling 50 and container 240 give 250 > 240, so
			// the element is hidden; with a container of 260 it is visible. Hidden, unlike
			// Collapsed, keeps the element in layout, so its ActualWidth stays available for the
			// next check.
			if (base.AssociatedObject.ActualWidth * Factor + SiblingElementWidth > ContainerElementWidth)
			{
				base.AssociatedObject.Visibility = Visibility.Hidden;
			}
			else
			{
				base.AssociatedObject.Visibility = Visibility.Visible;
			}
		}
	}
}

/*
 * Lets a click on a ListView's column header switch grouping: clicking the GroupingColumn header
 * sets IsGrouping to true, and clicking any other header sets it to false. IsGrouping binds
 * two-way by default, so a bound view model property follows each click.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Client.Application.LogOn.Private.Status.ListPresentation
{
	public class ToggleGroupingBehavior : Behavior<ListView>
	{
		public bool IsGrouping
		{
			get => (bool)GetValue(IsGroupingProperty);
			set => SetValue(IsGroupingProperty, value);
		}

		public GridViewColumn GroupingColumn
		{
			get => (GridViewColumn)GetValue(GroupingColumnProperty);
			set => SetValue(GroupingColumnProperty, value);
		}

		public static readonly DependencyProperty IsGroupingProperty =
			DependencyProperty.Register("IsGrouping", typeof(bool), typeof(ToggleGroupingBehavior), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty GroupingColumnProperty =
			DependencyProperty.Register("GroupingColumn", typeof(GridViewColumn), typeof(ToggleGroupingBehavior));

		protected override void OnAttached()
		{
			base.OnAttached();

			// GridViewColumnHeader derives from ButtonBase, so its Click bubbles up to the
			// ListView; OnDetaching removes the same handler method.
			AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleGridViewColumnHeaderClick));
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleGridViewColumnHeaderClick));
		}

		private void HandleGridViewColumnHeaderClick(object sender, RoutedEventArgs e)
		{
			var clickedColumnHeader = FindAncestor<GridViewColumnHeader>(e.OriginalSource as FrameworkElement);
			if (clickedColumnHeader == null)
			{
				// Original source was not a column header (e.g. a scrollbar), do nothing
				return;
			}

			IsGrouping = clickedColumnHeader.Column == GroupingColumn;
		}

		/// <summary>
		/// Walks the logical Parent chain up from the click source, which may sit inside the
		/// header's content. Returns null when the chain ends or a parent is not a
		/// FrameworkElement.
		/// </summary>
		private static T FindAncestor<T>(FrameworkElement child) where T : FrameworkElement
		{
			if (child == null)
			{
				return null;
			}

			if (child is T childAsT)
			{
				return childAsT;
			}
			else
			{
				return FindAncestor<T>(child.Parent as FrameworkElement);
			}
		}
	}
}

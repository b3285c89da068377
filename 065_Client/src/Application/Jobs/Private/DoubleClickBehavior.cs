/*
 * Lets a list box run a bound command on the item that was double-clicked. The handler is attached
 * when the behavior initializes and detached when it uninitializes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Application.Jobs.Private
{
	internal class DoubleClickBehavior : BehaviorBase<ListBox>
	{
		public static readonly DependencyProperty ShowCommandProperty =
			DependencyProperty.Register(nameof(ShowCommand), typeof(ICommand), typeof(DoubleClickBehavior));

		public ICommand ShowCommand
		{
			get { return (ICommand)GetValue(ShowCommandProperty); }
			set { SetValue(ShowCommandProperty, value); }
		}

		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
		}

		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Walks up from the clicked element to its ListBoxItem, so a click outside any item
			// finds none and is ignored.
			var listBoxItem = DataBindingHelper.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
			if (listBoxItem == null)
				return;

			// The item's DataContext is passed to the command, and nothing runs unless CanExecute
			// returns true for it.
			if (ShowCommand?.CanExecute(listBoxItem.DataContext) != true)
				return;

			ShowCommand?.Execute(listBoxItem.DataContext);
		}
	}
}

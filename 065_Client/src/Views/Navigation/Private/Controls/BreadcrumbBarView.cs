/*
 * Declares a breadcrumb control whose look comes from a style, plus the view model behind it.
 * Refresh rebuilds History from a navigation history and decides which view counts as current. The
 * two commands only raise RequestNavigateBackTo with a chosen History entry, and whoever handles
 * that event does the navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using System.Windows;
using Telvonex.Core.Threading;

namespace Client.Views.Navigation.Private.Controls
{
	public class BreadcrumbBarView : System.Windows.Controls.Control
	{
		static BreadcrumbBarView()
		{
			// Makes the control look up a default style keyed on its own type, so the template
			// comes from the theme rather than from Control's style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbBarView), new FrameworkPropertyMetadata(typeof(BreadcrumbBarView)));
		}
	}

	internal class BreadcrumbBarViewModel : ViewModelBase, IBreadcrumbBarViewModel
	{
		public event EventHandler<EventArgs<ViewBase>> RequestNavigateBackTo;

		public IConcurrentObservableCollection<ViewBase> History { get; } = new ConcurrentObservableCollection<ViewBase>();

		public System.Windows.Input.ICommand NavigatedHomeCommand { get; }

		public ViewBase CurrentNavigatedView
		{
			get { return Get<ViewBase>(nameof(CurrentNavigatedView)); }
			set { Set(value, nameof(CurrentNavigatedView)); }
		}

		public bool HasHistory
		{
			get {  return Get<bool>(nameof(HasHistory)); }
			private set { Set(value, nameof(HasHistory)); }
		}

		public System.Windows.Input.ICommand NavigateBackToCommand { get; }

		public BreadcrumbBarViewModel()
		{
			// The can-execute predicates keep both commands off while History is empty, which is
			// when the First() and Last() calls below would throw.
			NavigatedHomeCommand = new RelayCommand(NavigateHome, () => History.Any());
			NavigateBackToCommand = new RelayCommand(NavigateBackTo, o => History.Any());
		}

		public void Refresh(ViewBase navigatedView, IReadOnlyList<ViewBase> history)
		{
			History.Clear();
			// Reversing puts the input's last entry at index 0, so History.Last() in NavigateHome
			// is the first entry of the input list.
			History.AddRange(history.Reverse());

			// An expanded view goes into the trail at the front, and its expanded child is shown
			// as the current view instead.
			if (navigatedView.IsExpanded)
			{
				History.Insert(0, navigatedView);
				CurrentNavigatedView = NavigationHelper.GetExpandedChild(navigatedView);
			}
			else
			{
				CurrentNavigatedView = navigatedView;
			}

			HasHistory = History.Any();
		}

		private void NavigateBackTo(object o)
		{
			if (o is ViewBase view)
			{
				RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(view));
			}
			else
			{
				// With no ViewBase parameter, the target is the newest entry at index 0.
				RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(History.First()));
			}
		}

		private void NavigateHome()
		{
			RequestNavigateBackTo?.Invoke(this, new EventArgs<ViewBase>(History.Last()));
		}
	}
}

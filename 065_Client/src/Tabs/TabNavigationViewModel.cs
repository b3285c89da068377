/*
 * Keeps the tab strip of one tab group in step with the shared tab service. It filters the
 * service's tabs by its own group id and wraps each one in a navigation item built by the injected
 * factory. Adds, removals, moves and resets from the service are mirrored into the bound AllTabs
 * list on the UI thread. Setting CurrentTab runs the navigated-from and navigated-to callbacks and
 * passes the selection back to the service. Subscriptions are made in OnLoaded and undone in
 * OnUnloaded, and the owning window's activation sets IsActive, which is copied onto the group's
 * tabs and gates hotkeys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Help;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.Cache.ComponentWebPages;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Customization;
using Client.Tabs.Hotkey;
using Client.Tabs.Private;
using Client.Tabs.Settings;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Tabs
{
	internal class TabNavigationViewModel : ViewModelBase, ITabNavigationViewModel, IHelpTopic
	{
		private readonly IDispatcherService dispatcherService;
		private readonly ITabsHotkeyService tabsHotkeyService;
		private readonly IOpenTabService openTabService;
		private readonly ITabService tabService;
		private readonly IWebPageCacheService webPageCacheService;
		private readonly ICustomizationClientSettings clientSettings;
		/// <summary>
		/// Wraps a tab view model in a navigation item; OnTabReset calls it again for every tab, so
		/// items are rebuilt rather than kept.
		/// </summary>
		private readonly Func<ITabViewModel, TabNavigationItem> tabItemProvider;
		/// <summary>
		/// Tab shown before the current one; OnTabRemoved returns to it when the current tab is
		/// closed, then clears it.
		/// </summary>
		private ITabNavigationItem previousTab;
		/// <summary>
		/// Assigned in OnLoaded; OnUnloaded and OnWindowActivationChanged dereference it, so they
		/// depend on OnLoaded having run first.
		/// </summary>
		private System.Windows.Window window;

		public TabNavigationViewModel(
			IDispatcherService dispatcherService,
			ITabsHotkeyService tabsHotkeyService,
			IOpenTabService openTabService,
			ITabService tabService,
			IWebPageCacheService webPageCacheService,
			ICustomizationClientSettings clientSettings,
			Func<Guid, INewTabData> newTabDataProvider,
			Func<ITabViewModel, TabNavigationItem> tabItemProvider)
		{
			this.dispatcherService = dispatcherService;
			this.tabsHotkeyService = tabsHotkeyService;
			this.openTabService = openTabService;
			this.tabService = tabService;
			this.webPageCacheService = webPageCacheService;
			this.clientSettings = clientSettings;
			this.tabItemProvider = tabItemProvider;
			// A tab belongs to this strip only through the group id it carries, so each instance
			// starts with a fresh id and hands it to the new-tab data.
			TabGroupId = Guid.NewGuid();

			AllTabs = [];
			NewTabData = newTabDataProvider(TabGroupId);
		}

		/// <summary>
		/// Raised when a removal or a reset leaves this group with no tabs.
		/// </summary>
		public event EventHandler IsEmpty;

		public string HelpTopic => ((IHelpTopic)SelectedTab)?.HelpTopic;

		public Guid TabGroupId { get; }

		public ObservableCollection<ITabNavigationItem> AllTabs
		{
			get => Get<ObservableCollection<ITabNavigationItem>>();

			set => Set(value);
		}

		public INewTabData NewTabData
		{
			get => Get<INewTabData>();

			set => Set(value);
		}

		public bool IsInFullScreen
		{
			get => Get<bool>();

			set
			{
				// The snapshot is taken on the UI thread because AllTabs is bound to the view;
				// items without a view model are skipped, and tabs get the flag before the
				// property is stored.
				foreach (var tab in dispatcherService.DispatchOnUIThread(() => AllTabs.Where(t => t.TabViewModel != null).ToList()))
				{
					tab.TabViewModel.IsFullScreenMode = value;
				}

				Set(value);
			}
		}

		public bool IsMainTabNavigation
		{
			get => Get<bool>();

			set
			{
				Set(value);
				// Assigning either true or false makes this group the service's main group, which
				// AddTab uses when it is given no group id.
				tabService.MainTabGroupId = TabGroupId;
			}
		}

		/// <summary>
		/// Order follows the service's shared list, and InsertTab and OnTabMoved use it as the
		/// target order for AllTabs.
		/// </summary>
		public IEnumerable<ITabViewModel> Tabs => tabService.Tabs.Where(t => t.TabGroupId == TabGroupId);

		public bool IsActive
		{
			get => Get<bool>();

			set
			{
				Set(value);

				foreach (var tab in Tabs)
					tab.IsActive = value;
			}
		}

		public ITabViewModel SelectedTab
		{
			get => Get<ITabViewModel>();

			set
			{
				Set(value);
				tabService.SelectedTab = value;
			}
		}

		public ITabNavigationItem CurrentTab
		{
			get => Get<ITabNavigationItem>();

			set
			{
				// Assigning null leaves the current tab unchanged, and reassigning the same item
				// does nothing, so the navigation callbacks never repeat.
				if (value == null || value == CurrentTab)
					return;

				// The old tab is told it was left before previousTab is recorded; the new tab is
				// told it was entered only after the service has the new selection.
				RaiseNavigateFrom(CurrentTab);
				previousTab = CurrentTab;

				Set(value);
				SelectedTab = value.TabViewModel;

				RaiseNavigateTo(value);

				Log.Info("Navigated to tab: {0}", !string.IsNullOrEmpty(value.TabViewModel?.Name) ? value.TabViewModel?.Name : value.TabViewModel?.Identifier.ToString());
			}
		}

		public override void OnLoaded()
		{
			base.OnLoaded();

			tabService.TabAdded += OnTabAdded;
			tabService.TabRemoved += OnTabRemoved;
			tabService.TabMoved += OnTabMoved;
			tabService.RequestTabSelection += OnRequestTabSelection;
			tabService.TabsReset += OnTabReset;
			tabsHotkeyService.TabHotKeyTriggered += OnTabHotKeyTriggered;
			webPageCacheService.WebPagesAdded += OnWebPagesChanged;
			webPageCacheService.WebPagesUpdated += OnWebPagesChanged;
			webPageCacheService.WebPagesRemoved += OnWebPagesChanged;

			// Builds the initial list from the service's current tabs, exactly as a reset would.
			OnTabReset(this, EventArgs.Empty);
			UpdateWebPageMenuItems();

			// The strip and its tabs are active while the window showing them is.
			window = View.FindOwner();
			window.Activated += OnWindowActivationChanged;
			window.Deactivated += OnWindowActivationChanged;
			IsActive = window.IsActive;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			tabService.TabAdded -= OnTabAdded;
			tabService.TabRemoved -= OnTabRemoved;
			tabService.TabMoved -= OnTabMoved;
			tabService.RequestTabSelection -= OnRequestTabSelection;
			tabService.TabsReset -= OnTabReset;
			tabsHotkeyService.TabHotKeyTriggered -= OnTabHotKeyTriggered;
			webPageCacheService.WebPagesAdded -= OnWebPagesChanged;
			webPageCacheService.WebPagesUpdated -= OnWebPagesChanged;
			webPageCacheService.WebPagesRemoved -= OnWebPagesChanged;
			window.Activated -= OnWindowActivationChanged;
			window.Deactivated -= OnWindowActivationChanged;

			// Leaving the view counts as navigating away from the current tab, but CurrentTab
			// itself is kept.
			RaiseNavigateFrom(CurrentTab);
		}

		private void InsertTab(int index, ITabNavigationItem item)
		{
			// The tab takes the strip's full-screen state before it becomes visible.
			item.TabViewModel.IsFullScreenMode = IsInFullScreen;

			dispatcherService.DispatchOnUIThread(() =>
			{
				// Clamps the position: a negative index becomes 0 and an index past the end
				// appends, so with 3 items a requested 5 becomes 3; the logged previous count is
				// Count - 1 because the insert has already happened.
				var requestedIndex = Math.Max(0, Math.Min(index, AllTabs.Count));
				AllTabs.Insert(requestedIndex, item);

				Log.Debug("Tab was inserted at index: {0} (requested index: {1}, previous number of tabs: {2})", requestedIndex, index, AllTabs.Count - 1);
			});

			Log.Info("Added tab: {0}", !string.IsNullOrEmpty(item.TabViewModel?.Name) ? item.TabViewModel?.Name : item.TabViewModel?.Identifier.ToString());
		}

		private void OnRequestTabSelection(object sender, TabChangedEventArgs args)
		{
			// The service reports tabs of every group; each strip handles only tabs carrying its
			// own group id.
			if (args.TabViewModel.TabGroupId != TabGroupId)
				return;

			var item = dispatcherService.DispatchOnUIThread(() => AllTabs.FirstOrDefault(i => i.TabViewModel == args.TabViewModel));
			if (item == null)
				return;

			CurrentTab = item;
		}

		private void OnTabAdded(object sender, TabChangedEventArgs args)
		{
			if (args.TabViewModel.TabGroupId != TabGroupId)
				return;

			args.TabViewModel.IsActive = IsActive;

			var item = tabItemProvider(args.TabViewModel);
			// Uses the tab's position among this group's tabs in the service list, so AllTabs
			// keeps the service's order.
			var idx = Tabs.IndexOf(t => t == item.TabViewModel);

			InsertTab(idx, item);
			if (args.TabViewModel.AutoNavigate)
				CurrentTab = item;
		}

		private void OnTabRemoved(object sender, TabChangedEventArgs args)
		{
			if (args.TabViewModel.TabGroupId != TabGroupId)
				return;

			var item = dispatcherService.DispatchOnUIThread(() => AllTabs.FirstOrDefault(i => i.TabViewModel == args.TabViewModel));
			if (item == null)
				return;

			dispatcherService.DispatchOnUIThread(() =>
			{
				// A new current tab is picked only when the removed item is current and the group
				// still has tabs; the service has already dropped the removed tab from Tabs by
				// now.
				if (item == CurrentTab && Tabs.Any())
				{
					if (previousTab != null && AllTabs.Contains(previousTab))
					{
						CurrentTab = previousTab;
						previousTab = null;
					}
					else
					{
						// Without a usable previous tab, the left neighbour is chosen, or the
						// second item when the first was removed: in [A,B,C], removing A gives B
						// and removing C gives B. With fewer than two items the result is null,
						// which the setter ignores.
						var index = AllTabs.IndexOf(item);
						if (index == 0)
						{
							index = 1;
							CurrentTab = AllTabs.Count >= 2 ? AllTabs[index] : null;
						}
						else
							CurrentTab = AllTabs[index - 1];
					}
				}

				Log.Info("Removed tab: {0}", item.TabViewModel?.Name);
				// The item is removed only after the replacement is chosen, so IndexOf above still
				// finds it.
				AllTabs.Remove(item);
			});

			RaiseNavigateFrom(item);

			dispatcherService.DispatchOnUIThread(() =>
				{
					if (!AllTabs.Any())
					{
						IsEmpty?.Invoke(this, EventArgs.Empty);
					}
				});
		}

		private void OnTabMoved(object sender, TabChangedEventArgs args)
		{
			if (args.TabViewModel.TabGroupId != TabGroupId)
				return;

			dispatcherService.DispatchOnUIThread(() =>
			{
				// First requires the moved tab to already have an item in this strip.
				var item = AllTabs.First(i => i.TabViewModel == args.TabViewModel);

				var oldIndex = AllTabs.IndexOf(item);
				// Example: service order [B,A,C] against AllTabs [A,B,C] gives oldIndex 0 and
				// index 1, so Move(0,1) yields [B,A,C] and the moved tab is then selected.
				var index = Tabs.IndexOf(t => t == item.TabViewModel);

				if (oldIndex == index)
					return;

				AllTabs.Move(oldIndex, index);
				CurrentTab = item;
			});
		}

		private void OnTabReset(object sender, EventArgs eventArgs)
		{
			// The selected view model is read before clearing, so the rebuilt item for it can be
			// selected again.
			var selected = CurrentTab?.TabViewModel;

			dispatcherService.DispatchOnUIThread(() => AllTabs.Clear());

			if (Tabs.Any())
			{
				foreach (var tab in Tabs)
				{
					tab.IsActive = IsActive;
					tab.IsFullScreenMode = IsInFullScreen;
				}

				// The collection is replaced rather than refilled, and every tab gets a new item
				// from the factory.
				dispatcherService.DispatchOnUIThread(() => AllTabs = new ObservableCollection<ITabNavigationItem>(Tabs.Select(t => tabItemProvider(t))));
			}
			else
			{
				IsEmpty?.Invoke(this, EventArgs.Empty);
				CurrentTab = null;
				return;
			}

			dispatcherService.DispatchOnUIThread(() =>
				{
					var item = AllTabs.FirstOrDefault(i => i.TabViewModel == selected);

					// Order of preference: the previously selected tab, then an auto-navigate web
					// page tab, then any auto-navigate tab, then the first item.
					item ??= AllTabs.FirstOrDefault(t => t.TabViewModel.AutoNavigate && t.TabViewModel.Identifier == TabIdentifier.WebPage) ?? AllTabs.FirstOrDefault(t => t.TabViewModel.AutoNavigate) ?? AllTabs.FirstOrDefault();

					CurrentTab = item;
				});
		}

		private void RaiseNavigateTo(ITabNavigationItem item)
		{
			// The IsNavigatedTo flag limits OnNavigatedTo to its false-to-true change and
			// OnNavigatedFrom to its true-to-false change, and only for tabs of this group.
			if (item?.TabViewModel != null && item.TabViewModel.TabGroupId == TabGroupId && !item.TabViewModel.IsNavigatedTo)
			{
				item.TabViewModel.IsNavigatedTo = true;
				item.TabViewModel.OnNavigatedTo();
			}
		}

		private void RaiseNavigateFrom(ITabNavigationItem item)
		{
			if (item?.TabViewModel != null && item.TabViewModel.TabGroupId == TabGroupId && item.TabViewModel.IsNavigatedTo)
			{
				item.TabViewModel.IsNavigatedTo = false;
				item.TabViewModel.OnNavigatedFrom();
			}
		}

		private void OnTabHotKeyTriggered(object sender, HotkeyEventArgs e)
		{
			// Hotkeys are ignored while the window is inactive unless the joystick background
			// control setting is on.
			if (!IsActive && !clientSettings.JoystickBackgroundControl)
				return;

			dispatcherService.DispatchOnUIThread(() =>
			{
				int tabIndex;
				switch (e.Name)
				{
					case HotkeyName.CloseTab:
						if (CurrentTab?.CloseCommand.CanExecute(null) == true)
							CurrentTab.CloseCommand.Execute(null);
						// The hotkey counts as handled even when the close command cannot run.
						e.SetHandled();
						break;
					case HotkeyName.NavigateLeftTab:
						// With no current tab, IndexOf gives -1: left becomes -2 and does nothing,
						// while right becomes 0 and selects the first tab.
						tabIndex = AllTabs.IndexOf(this.CurrentTab);
						tabIndex--;
						if (tabIndex >= 0)
							CurrentTab = AllTabs[tabIndex];
						e.SetHandled();
						break;
					case HotkeyName.NavigateRightTab:
						tabIndex = AllTabs.IndexOf(this.CurrentTab);
						tabIndex++;
						if (tabIndex < AllTabs.Count)
							CurrentTab = AllTabs[tabIndex];
						e.SetHandled();
						break;
					default:
						// Any other hotkey name is a request to open that tab in this group;
						// without permission the event is left unhandled.
						if (!openTabService.HasPermissionsToAccess(e.Name))
							break;

						openTabService.OpenTab(TabGroupId, e.Name);
						e.SetHandled();
						break;
				}
			});
		}

		private void UpdateWebPageMenuItems()
		{
			// Queued at ContextIdle priority rather than run immediately, and limited to web pages
			// whose presentation place is Main.
			dispatcherService.BeginDispatchOnUIThread(() => NewTabData.RefreshWebPages(webPageCacheService.GetDistinctWebPageModels(p => p.PresentationPlace == PresentationPlace.Main)), System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		private void OnWebPagesChanged(object sender, WebPagesEventArgs e) => UpdateWebPageMenuItems();

		/// <summary>
		/// Handles both Activated and Deactivated, reading the window's current state each time.
		/// </summary>
		private void OnWindowActivationChanged(object sender, EventArgs e) => IsActive = window.IsActive;
	}
}

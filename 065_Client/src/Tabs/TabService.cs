/*
 * Keeps one shared list of tab view models for all tab groups, stored in the tab user settings,
 * and performs adds, removals and moves on it. Each operation updates the list, calls the tab's
 * lifecycle hooks and raises TabAdded, TabRemoved, TabMoved or TabsReset so each group's
 * navigation view model can mirror the change. A group is just a Guid on each tab; MainTabGroupId
 * is the default target for adds and the preferred fallback for selection. Start and Stop attach
 * and detach the reactions to server removal and to the smart search setting, and adds, removals
 * and cross-group moves are sent as telemetry records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Client.Application.Settings;
using Client.Tabs.Private;
using Client.Tabs.Settings;

namespace Client.Tabs
{
	[SingleInstance]
	internal class TabService : ITabService, ITelemetrySource
	{
		private readonly ITabUserSettings tabUserSettings;
		private readonly IServerInformationService serverInformationService;
		private readonly IGeneralUserSettings generalUserSettings;

		public TabService(
			ITabUserSettings tabUserSettings,
			IServerInformationService serverInformationService,
			IGeneralUserSettings generalUserSettings)
		{
			this.tabUserSettings = tabUserSettings;
			this.serverInformationService = serverInformationService;
			this.generalUserSettings = generalUserSettings;
		}

		public event EventHandler<TabChangedEventArgs> TabAdded;

		public event EventHandler<TabChangedEventArgs> TabRemoved;

		public event EventHandler<TabChangedEventArgs> TabMoved;

		public event EventHandler<TabChangedEventArgs> RequestTabSelection;

		public event EventHandler TabsReset;

		/// <summary>
		/// Set by the navigation view model flagged as main; it is the default Guid until then.
		/// </summary>
		public Guid MainTabGroupId { get; set; }

		public IConcurrentObservableCollection<ITabViewModel> Tabs => tabUserSettings.Tabs;

		public ITabViewModel SelectedTab { get; set; }

		public bool SendTelemetryBeforeClosing => false;

		public void Start()
		{
			serverInformationService.ServerRemoved += OnServerRemoved;
			generalUserSettings.PropertyChanged += OnGeneralUserSettingsPropertyChanged;
		}

		public void Stop()
		{
			serverInformationService.ServerRemoved -= OnServerRemoved;
			generalUserSettings.PropertyChanged -= OnGeneralUserSettingsPropertyChanged;
		}

		public void ClearTabGroup(Guid tabGroupId)
		{
			// Iterates over a copy because the loop removes from Tabs; the veto result of
			// OnTabRemoving is ignored and no TabRemoved event is raised.
			foreach (var tab in Tabs.Where(t => t.TabGroupId == tabGroupId).ToList())
			{
				tab.OnTabRemoving(true);
				Tabs.Remove(tab);

				if (SelectedTab == tab)
					SelectedTab = Tabs.FirstOrDefault(t => t.TabGroupId == MainTabGroupId && t.IsActive) ?? Tabs.FirstOrDefault();

				tab.OnTabRemoved();

				TelemetrySendTabChanges(tab, "TabRemove");
			}
		}

		public void RequestSelection(ITabViewModel tab)
		{
			if (Tabs.Contains(tab))
				RequestTabSelection?.Invoke(this, new TabChangedEventArgs(tab));
		}

		public void MoveTab(ITabViewModel source, ITabViewModel target, bool before)
		{
			if (source == target || source == null || target == null || !HasPositionChanged(source, target, before))
				return;

			var previousTabGroupId = source.TabGroupId;

			// The source is removed before the target's index is read, so the index refers to the
			// list without it: moving A after C in [A,B,C] leaves [B,C], C sits at 1, and A is
			// inserted at 2, giving [B,C,A].
			Tabs.Remove(source);

			var sameTabGroup = source.TabGroupId == target.TabGroupId;
			if (!sameTabGroup)
			{
				// TabRemoved fires while the source still carries its old group id, so the old
				// group's strip accepts the event; TabAdded fires after the id changes, so the new
				// group's strip picks it up.
				TabRemoved?.Invoke(this, new TabChangedEventArgs(source) { From = previousTabGroupId });
			}

			var index = Tabs.IndexOf(target);
			if (!before)
				++index;

			source.TabGroupId = target.TabGroupId;
			Tabs.Insert(index, source);
			if (sameTabGroup)
			{
				TabMoved?.Invoke(this, new TabChangedEventArgs(source) { From = previousTabGroupId });
			}
			else
			{
				TabAdded?.Invoke(this, new TabChangedEventArgs(source) { From = previousTabGroupId });
				TelemetrySendTabChanges(source, "TabMove");
			}
		}

		public void MoveTab(ITabViewModel source, Guid newTabgroupId)
		{
			if (source == null || source.TabGroupId == newTabgroupId)
				return;

			var previousTabGroupId = source.TabGroupId;

			Tabs.Remove(source);
			TabRemoved?.Invoke(this, new TabChangedEventArgs(source) { From = previousTabGroupId });
			source.TabGroupId = newTabgroupId;
			// The tab is appended to the end of the shared list.
			Tabs.Add(source);
			TabAdded?.Invoke(this, new TabChangedEventArgs(source) { From = previousTabGroupId });
		}

		public void AddTab(ITabViewModel tab, Guid groupId, bool autoNavigate = true)
		{
			if (groupId == default)
				groupId = MainTabGroupId;

			var previousTabGroupId = tab.TabGroupId;

			tab.TabGroupId = groupId;
			// An existing TabId is kept; only the default value is replaced.
			if (tab.TabId == default)
				tab.TabId = Guid.NewGuid();

			tab.AutoNavigate = autoNavigate;

			Tabs.Add(tab);

			tab.OnTabAdded();

			// The async hook runs on the thread pool, and TabAdded is raised without waiting for
			// it.
			Task.Run(tab.OnTabAddedAsync).CrashOnFaulted();

			TabAdded?.Invoke(this, new TabChangedEventArgs(tab) { From = previousTabGroupId });

			TelemetrySendTabChanges(tab, "TabAdd");
		}

		public void RemoveTab(ITabViewModel tab, bool isForced = false)
		{
			if (!Tabs.Contains(tab))
			{
				Log.Info("Trying to remove a tab that does not exist: {0} - {1}", tab.Name, tab.TabGroupId);
				return;
			}

			// Removal stops when OnTabRemoving returns false; isForced is passed through to it.
			if (!tab.OnTabRemoving(isForced))
				return;

			RemoveTabCore(tab);
		}

		public async Task RemoveTabAsync(ITabViewModel tab, bool isForced = false)
		{
			if (!Tabs.Contains(tab))
			{
				Log.Info("Trying to remove a tab that does not exist: {0} - {1}", tab.Name, tab.TabGroupId);
				return;
			}

			if (!await tab.OnTabRemovingAsync(isForced))
				return;

			RemoveTabCore(tab);
		}

		public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
		{
			return Task.FromResult<IEnumerable<TelemetryRecord>>(Tabs.Select(t => Converter.ToTelemetryRecord(t, "TabOpen")).ToList());
		}

		private void RemoveTabCore(ITabViewModel tab)
		{
			Tabs.Remove(tab);

			// A new selection is chosen only when no other tab of the removed tab's group remains.
			if (SelectedTab == tab && !Tabs.Contains(t => t.TabGroupId == tab.TabGroupId))
				SelectedTab = Tabs.FirstOrDefault(t => t.TabGroupId == MainTabGroupId && t.IsActive) ?? Tabs.FirstOrDefault();

			tab.OnTabRemoved();

			TabRemoved?.Invoke(this, new TabChangedEventArgs(tab));

			TelemetrySendTabChanges(tab, "TabRemove");
		}

		private bool HasPositionChanged(ITabViewModel source, ITabViewModel target, bool before)
		{
			// A move between groups always counts as a change.
			if (target.TabGroupId != source.TabGroupId)
				return true;

			// Example: in [A,B,C], dropping B after A gives 0 + 1 = 1, which equals B's index, so
			// there is no move.
			var index = Tabs.IndexOf(target);
			if (!before)
				++index;

			return index != Tabs.IndexOf(source);
		}

		private void OnServerRemoved(object sender, ServersChangedEventArgs e)
		{
			// Acts only once the last server is gone; every tab gets forced removal hooks, but
			// only a single TabsReset is raised, with no per-tab events or telemetry.
			if (serverInformationService.HasAnyServer)
				return;

			foreach (var tab in Tabs)
			{
				tab.OnTabRemoving(true);
				tab.OnTabRemoved();
			}

			Tabs.Clear();
			TabsReset?.Invoke(this, EventArgs.Empty);
		}

		private void OnGeneralUserSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(IGeneralUserSettings.IsSmartSearchEnabled) &&
			    !generalUserSettings.IsSmartSearchEnabled)
			{
				// Disabling smart search force-removes all smart search tabs; enabling it does
				// nothing here.
				foreach (var tab in Tabs.Where(t => t.Identifier == TabIdentifier.SmartSearch))
				{
					RemoveTab(tab, true);
				}
			}
		}

		private void TelemetrySendTabChanges(ITabViewModel tabViewModel, string trackEventName)
		{
			var telemetryData = Converter.ToTelemetryRecord(tabViewModel, trackEventName);

			// The count of open tabs of the same runtime type is taken after the list change, so
			// it includes an added tab and excludes a removed one.
			if (trackEventName == "TabAdd" || trackEventName == "TabRemove")
			{
				Type currentTabType = tabViewModel.GetType();
				string tabCount = Tabs.Count(t => t.GetType() == currentTabType).ToString(System.Globalization.CultureInfo.InvariantCulture);
				telemetryData.Properties.Add(TelemetryProperty.TabCount, tabCount);
			}

			if (trackEventName == "TabRemove")
			{
				// Lifetime is the time since CreatedTime, written as a TimeSpan string.
				telemetryData.Properties.Add(TelemetryProperty.TabDuration, DateTime.Now.Subtract(tabViewModel.CreatedTime).ToString());
			}

			Telemetry.SendRecord(telemetryData, false);
		}
	}
}

/*
 * Manages the open tabs, which live in the tab user settings collection and are grouped by
 * TabGroupId. It adds, removes, moves and clears tabs, wraps these changes in the tabs' lifecycle
 * hooks, and raises matching events and telemetry. Start and Stop attach and detach a
 * server-removal handler only when the NewClientStructure feature is on. When the last server goes
 * away, that handler clears every tab and raises TabsReset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using CA.Core.FeatureToggling;
using CA.Core.Telemetring;
using CA.Core.Text;
using Client.Common.UI;
using Client.Tabs.Settings;
// ReSharper disable PossibleNullReferenceException

namespace Client.Tabs.Private
{
    [SingleInstance]
    internal class TabService : ITabService
    {
        private readonly ITabUserSettings tabUserSettings;
        private readonly IServerInformationService serverInformationService;
        private readonly IDevelopmentFeatures developmentFeatures;

        public TabService(ITabUserSettings tabUserSettings,
            IServerInformationService serverInformationService,
            IDevelopmentFeatures developmentFeatures)
        {
            this.tabUserSettings = tabUserSettings;
            this.serverInformationService = serverInformationService;
            this.developmentFeatures = developmentFeatures;
        }

        public event EventHandler<TabChangedEventArgs> TabAdded;
        public event EventHandler<TabChangedEventArgs> TabRemoved;
        public event EventHandler<TabChangedEventArgs> TabMoved;
        public event EventHandler<TabChangedEventArgs> RequestTabSelection;
        public event EventHandler TabsReset;

        public Guid MainTabGroupId { get; set; }
        public IConcurrentObservableCollection<ITabViewModel> Tabs => tabUserSettings.Tabs;
        public ITabViewModel SelectedTab { get; set; }

        public void Start()
        {
            if (developmentFeatures.NewClientStructure)
            {
                serverInformationService.ServerRemoved += OnServerRemoved;
            }
        }

        public void Stop()
        {
            if (developmentFeatures.NewClientStructure)
            {
                serverInformationService.ServerRemoved -= OnServerRemoved;
            }
        }

        public void ClearTabGroup(Guid tabGroupId)
        {
            // ToList takes a copy first, because the loop removes items from Tabs while it
            // iterates.
            List<ITabViewModel> tabViewModels = Tabs.Where(t => t.TabGroupId == tabGroupId).ToList();
            foreach (ITabViewModel tabViewModel in tabViewModels)
            {
                // Removal is forced, so the return value is ignored. Unlike RemoveTab, this path
                // raises no TabRemoved event.
                tabViewModel.OnTabRemoving(true);
                Tabs.Remove(tabViewModel);
                tabViewModel.OnTabRemoved();

                TelemetrySendTabChanges(tabViewModel, nameof(TelemetryAction.TabRemove));
            }
        }

        public void RequestSelection(ITabViewModel tab)
        {
            if (Tabs.Contains(tab))
            {
                RequestTabSelection?.Invoke(this, new TabChangedEventArgs(tab));
            }
        }

        public void MoveTab(ITabViewModel source, ITabViewModel target, bool before)
        {
            // Dropping a tab onto itself, passing a null tab, or a move that would leave the order
            // unchanged does nothing.
            if (source == target
                || source == null
                || target == null
                || HasPositionChanged(source, target, before) == false)
            {
                return;
            }

            // The source is removed before the target index is read, so the index already reflects
            // the shorter list. For example, moving A after C in [A,B,C]: removing A gives [B,C],
            // C is at index 1, adding 1 gives 2, and the result is [B,C,A].
            Tabs.Remove(source);

            // Within one group, only TabMoved fires. Across groups, TabRemoved fires and then
            // TabAdded, with From set to the old group.
            bool skipRemoveTabRaise = source.TabGroupId == target.TabGroupId;
            if (!skipRemoveTabRaise)
            {
                TabRemoved?.Invoke(this, new TabChangedEventArgs(source));
            }

            int index = Tabs.IndexOf(target);
            if (!before)
            {
                index++;
            }

            Guid oldTabGroupId = source.TabGroupId;
            source.TabGroupId = target.TabGroupId;
            
            Tabs.Insert(index, source);

            if (skipRemoveTabRaise)
            {
                TabMoved?.Invoke(this, new TabChangedEventArgs(source) { From = oldTabGroupId });
            }
            else
            {
                TabAdded?.Invoke(this, new TabChangedEventArgs(source) { From = oldTabGroupId });

                // Telemetry is sent only for moves between groups.
                TelemetrySendTabChanges(source, nameof(TelemetryAction.TabMove));
            }
        }

        /// <summary>
        /// Appends the tab at the end of the collection. This overload calls no tab lifecycle hooks
        /// and sends no telemetry.
        /// </summary>
        public void MoveTab(ITabViewModel source, Guid newTabgroupId)
        {
            if (source == null || source.TabGroupId == newTabgroupId)
            {
                return;
            }

            Tabs.Remove(source);
            
            TabRemoved?.Invoke(this, new TabChangedEventArgs(source));

            Guid oldTabGroupId = source.TabGroupId;
            source.TabGroupId = newTabgroupId;

            Tabs.Add(source);
            
            TabAdded?.Invoke(this, new TabChangedEventArgs(source) { From = oldTabGroupId });
        }
        
        public void AddTab(ITabViewModel tab, Guid groupId, bool autoNavigate = true)
        {
            // An empty group id means the main tab group.
            if (groupId == Guid.Empty)
            {
                groupId = MainTabGroupId;
            }

            // Captured before reassignment so TabAdded can report the previous group in From.
            Guid oldTabGroupId = tab.TabGroupId;
            
            tab.TabGroupId = groupId;
            // An existing TabId is kept, so a tab that is added again keeps its identity.
            if (tab.TabId == Guid.Empty)
            {
                tab.TabId = Guid.NewGuid();
            }

            tab.AutoNavigate = autoNavigate;
            Tabs.Add(tab);
            tab.OnTabAdded();

            TabAdded?.Invoke(this, new TabChangedEventArgs(tab) { From = oldTabGroupId });
            TelemetrySendTabChanges(tab, nameof(TelemetryAction.TabAdd));
        }

        public void RemoveTab(ITabViewModel tab, bool isForced = false)
        {
            // The log line reads tab.Name, so tab must not be null here.
            if (Tabs.Contains(tab) == false)
            {
                Log.Info("Trying to remove a tab that does not exist: {0} - {1}", tab.Name, tab.TabGroupId);
                return;
            }

            // A false return from OnTabRemoving cancels the removal. isForced is passed to the tab
            // for it to act on.
            if (tab.OnTabRemoving(isForced) == false)
            {
                return;
            }

            Tabs.Remove(tab);
            tab.OnTabRemoved();

            TabRemoved?.Invoke(this, new TabChangedEventArgs(tab));
            TelemetrySendTabChanges(tab, nameof(TelemetryAction.TabRemove));
        }
        
        /// <summary>
        /// Compares indexes before anything is removed, adding 1 for an after-drop. For example, in
        /// [A,B,C], dropping B after A gives 0 + 1 = 1, which equals B's index, so nothing moves.
        /// </summary>
        private bool HasPositionChanged(ITabViewModel source, ITabViewModel target, bool before)
        {
            if (target.TabGroupId != source.TabGroupId)
            {
                return true;
            }

            int targetIndex = Tabs.IndexOf(target);
            if (!before)
            {
                targetIndex++;
            }
            int sourceIndex = Tabs.IndexOf(source);

            return targetIndex != sourceIndex;
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // Reacts only once no server remains at all.
            if (serverInformationService.HasAnyServer)
            {
                return;
            }

            // The hooks run for every tab while iterating. Clearing happens after the loop so the
            // enumeration is not modified mid-way. Removal is forced, so tabs cannot veto it.
            foreach (ITabViewModel tabViewModel in Tabs)
            {
                tabViewModel.OnTabRemoving(true);
                tabViewModel.OnTabRemoved();
            }

            Tabs.Clear();
            TabsReset?.Invoke(this, EventArgs.Empty);
        }
        
        private static void TelemetrySendTabChanges(ITabViewModel tabViewModel, string trackEventName)
        {
            // Returns before building the property dictionary when telemetry is off.
            if (!Telemetry.IsEnabled)
                return;

            Dictionary<TelemetryProperty, string> data = new Dictionary<TelemetryProperty, string>()
            {
                {TelemetryProperty.GroupId, Txt.I($"{tabViewModel.TabGroupId}") },
                {TelemetryProperty.Identifier, Txt.I($"{tabViewModel.Identifier}") },
                {TelemetryProperty.Text, Txt.I($"{tabViewModel.Name}") },
                {TelemetryProperty.TabId, Txt.I($"{tabViewModel.TabId}") },
            };

            Telemetry.Event(TelemetryCategory.Tab, trackEventName, data);
        }
    }
}

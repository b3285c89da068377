using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentCollection;

using Client.Common.UI;
using Client.Common.Settings;

namespace Client.Tabs.Settings
{
    /// <summary>
    /// Used to persist all tab-based settings.
    /// </summary>
    [XmlRoot("Tabs")]
    [SingleInstance]
    public class TabUserSettings : UserSettingsBase, ITabUserSettings
    {
        /// <summary>
        /// Guards changes to SerializedLastOpenTabs and the copies LastOpenTabs makes of it.
        /// </summary>
        private readonly object syncRoot = new object();

        public TabUserSettings()
        {
            LastOpenTabs = new List<TabInfo>();
            Tabs = new ConcurrentObservableCollection<ITabViewModel>();
            TabGroupToScreenDictionary = new Dictionary<Guid, Screen>();
            // Must run after the collections are created, because ResetToDefault clears them.
            ResetToDefault();
        }

        public event EventHandler LiveActionTabChanged;
        public event EventHandler RecordingActionTabChanged;
        public event EventHandler SettingsLoaded;

        /// <summary>
        /// Whether to start the client in full screen mode.
        /// </summary>
        [XmlElement("IsStartingInFullScreen")]
        [TelemetrySettingsProperty(nameof(IsStartingInFullScreen), false)]
        public bool IsStartingInFullScreen
        {
            get => Get<bool>();
            set => Set(value);
        }
        
        /// <summary>
        /// Whether to remember the last used tabs.
        /// </summary>
        [XmlElement("IsRememberingLastUsedTabs")]
        [TelemetrySettingsProperty(nameof(IsRememberingLastUsedTabs), true)]
        public bool IsRememberingLastUsedTabs
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Whether to remember the last used monitors.
        /// </summary>
        [XmlElement("IsRememberingLastUsedMonitors")]
        [TelemetrySettingsProperty(nameof(IsRememberingLastUsedMonitors), true)]
        public bool IsRememberingLastUsedMonitors
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Runtime state only, never written to the settings file.
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded { get; set; }

        [XmlIgnore]
        public IConcurrentObservableCollection<ITabViewModel> Tabs { get; }

        [XmlIgnore]
        public IDictionary<Guid, Screen> TabGroupToScreenDictionary { get; }

        /// <summary>
        /// This is the property XmlSerializer reads and writes. LastOpenTabs only hands out copies
        /// of it.
        /// </summary>
        [XmlArray("LastOpenTabs")]
        [XmlArrayItem("Tab", typeof(TabInfo))]
        public List<TabInfo> SerializedLastOpenTabs
        {
            get => Get<List<TabInfo>>();
            set => Set(value);
        }

        [XmlIgnore]
        public IList<TabInfo> LastOpenTabs
        {
            get
            {
                lock (syncRoot)
                {
                    // Returns a copy, so changes to the returned list do not affect the stored
                    // one.
                    return SerializedLastOpenTabs.ToList();
                }
            }
            set
            {
                lock (syncRoot)
                {
                    // Stores a copy of the given list. Passing null makes ToList throw.
                    SerializedLastOpenTabs = value.ToList();
                }
            }
        }

        public void SendLiveActionTabChanged(object sender)
        {
            LiveActionTabChanged?.Invoke(sender, EventArgs.Empty);
        }

        public void SendRecordingActionTabChanged(object sender)
        {
            RecordingActionTabChanged?.Invoke(sender, EventArgs.Empty);
        }

        public void RemoveLastOpenedTab(TabInfo lastOpenedTabToBeRemoved)
        {
            // TabInfo does not override Equals, so only the same instance is found and removed.
            if (!SerializedLastOpenTabs.Contains(lastOpenedTabToBeRemoved))
            {
                return;
            }

            lock (syncRoot)
            {
                SerializedLastOpenTabs.Remove(lastOpenedTabToBeRemoved);
            }
        }

        public override void LoadDefault()
        {
            base.LoadDefault();
            ResetToDefault();
        }

        public override void SaveStarting()
        {
            base.SaveStarting();

            // Since the tabs are loaded first on the startup, it is possible when SaveStarting to get triggered
            // at the same time as the SettingsLoaded event arrives. Therefore, we can't rely on this.IsLoaded being
            // true to determine that we can save.
            //
            // To avoid unnecessary saves when nothing should be saved, we check if there are any tabs at all and do not
            // save if the tabs collection is empty.
            if (Tabs.Count() == 0)
            {
                return;
            }

            // With remembering off, the stored list is emptied instead of keeping the previous
            // session's tabs.
            if (!IsRememberingLastUsedTabs)
            {
                lock (syncRoot)
                {
                    SerializedLastOpenTabs.Clear();
                }
                return;
            }

            // The list is built outside the lock, so the lock covers only the final swap.
            var tabInfoList = new List<TabInfo>();
            foreach (var tab in Tabs)
            {
                var info = tab.GetTabInfo();
                // Without a screen mapping for the tab's group, ScreenIndex keeps whatever
                // GetTabInfo returned (-1 by default).
                if (TabGroupToScreenDictionary.TryGetValue(tab.TabGroupId, out Screen screen))
                {
                    info.ScreenIndex = screen.Index;
                }

                tabInfoList.Add(info);
            }

            lock (syncRoot)
            {
                // The list is replaced in place under the lock, so a LastOpenTabs copy sees either
                // the old list or the new one, never a partial one.
                SerializedLastOpenTabs.Clear();
                SerializedLastOpenTabs.AddRange(tabInfoList);
            }
        }

        public override void LoadCompleted()
        {
            base.LoadCompleted();
            // Set before raising the event so that handlers already see IsLoaded as true.
            IsLoaded = true;
            SettingsLoaded?.Invoke(this, EventArgs.Empty);
        }

        private void ResetToDefault()
        {
            // These match the defaults given in the TelemetrySettingsProperty attributes: true,
            // true, false.
            IsRememberingLastUsedTabs = true;
            IsRememberingLastUsedMonitors = true;
            IsStartingInFullScreen = false;

            SerializedLastOpenTabs.Clear();
            TabGroupToScreenDictionary.Clear();
            Tabs.Clear();
            LastOpenTabs.Clear();
        }
    }
}

/*
 * Stored tab preferences and state: the open tabs, the screen each tab group sits on, the last
 * open tabs as TabInfo entries, and flags for start-up full screen and for remembering tabs and
 * monitors. IsLoaded and SettingsLoaded report the loading state. The two Send methods pair with
 * the two action-tab change events and take a sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;

namespace Client.Tabs.Settings;

public interface ITabUserSettings : INotifyPropertyChanged
{
    bool IsLoaded { get; }
    /// <summary>
    /// The recording or the liveview tabs changed.
    /// </summary>
    event EventHandler LiveActionTabChanged;

    /// <summary>
    /// The recording or the liveview tabs changed.
    /// </summary>
    event EventHandler RecordingActionTabChanged;

    event EventHandler SettingsLoaded;

    IConcurrentObservableCollection<ITabViewModel> Tabs { get; }

    IDictionary<Guid, Screen> TabGroupToScreenDictionary { get; }

    IList<TabInfo> LastOpenTabs { get; set; }

    bool IsStartingInFullScreen { get; set; }

    bool IsRememberingLastUsedTabs { get; set; }

    bool IsRememberingLastUsedMonitors { get; set; }

    void SendLiveActionTabChanged(object sender);

    void SendRecordingActionTabChanged(object sender);

    void RemoveLastOpenedTab(TabInfo lastOpenedTabToBeRemoved);
}

using System.ComponentModel;
using Client.Application.Help;
using Client.Tabs;
using Client.Tabs.Private;
using Client.Views.Add;
using Client.Views.Add.Private;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Playback;

namespace Client.Views.Tab
{
    /// <summary>
    /// The TabViewModel for <see cref="NavigationTabViewModel"/>.
    /// To be implemented by the view to easily respond to navigation tab properties from ViewModel.
    /// </summary>
    public interface INavigationTabViewModel : ITabViewModel, INotifyPropertyChanged, IHelpTopic
    {
        /// <summary>
        /// Indicates whether the Navigation is in functional playback or live mode.
        /// </summary>
        bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Indicates whether the playback is enabled (goes besides playback mode only to be set in a navigated tab with loaded view model).
        /// </summary>
        bool IsPlaybackEnabled { get; }

        /// <summary>
        /// This property is related to the cross tab selection concept (see ITimelineViewModel).
        /// </summary>
        IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; }

        /// <summary>
        /// Flags whether this tab accepts commands and actions from other tabs or the server.
        /// </summary>
        bool IsReceivingClientCommands { get; set; }

        bool IsReceivingLiveViewActions { get; set; }

        bool IsReceivingRecordingActions { get; set; }
    }
}

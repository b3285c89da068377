/*
 * Declares a navigation tab that combines tab, view model, change notification and help topic. It
 * adds playback mode with its aggregated timeline, plus flags for receiving client commands, live
 * view actions and recording actions.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using Client.Tabs;
using Client.Views.Navigation.Playback;

namespace Client.Views.Navigation.Tab
{
    public interface INavigationTabViewModel : ITabViewModel, IViewModelBase, INotifyPropertyChanged, IHelpTopic
    {
        bool IsPlaybackMode { get; set; }

        bool IsPlaybackEnabled { get; }

        IAggregatedTimelineViewModel AggregatedTimelineViewModel { get; }

        bool IsReceivingClientCommands { get; set; }

        bool IsReceivingLiveViewActions { get; set; }

        bool IsReceivingRecordingActions { get; set; }
    }
}

/*
 * Drives the shared playback volume control. It holds a percent-scale volume (default 50) and a
 * mute flag, pushes each local change to the playback volume service, and mirrors changes the
 * service reports from other senders. Setting a volume unmutes, and a finished recording search
 * clears mute. Event subscriptions exist only between OnLoaded and OnUnloaded.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging.Private;
using Telvonex.UI.Mvvm;
using Client.Recording.WorkspaceRecordings.Searcher;
using System.Windows;
using System.Windows.Input;

namespace Client.Recording.WorkspaceRecordings.Playback
{
	public class VolumeControlViewModel : ViewModelBase
	{
		private const double DefaultVolume = 50.0;

		private const bool DefaultIsMuted = false;

		private readonly IRecordingSearchService recordingSearchService;

		private readonly IPlaybackVolumeService playbackVolumeService;

		private double volume;

		private bool isMuted;

		public ICommand ToggleMuteVolumeCommand
		{
			get
			{
				return Property(() => ToggleMuteVolumeCommand, (DummyParameter)null);
			}
            private set
            {
                Property(() => ToggleMuteVolumeCommand, value);
            }
        }

		public double Volume
		{
			get
			{
				return volume;
			}
			set
			{
				volume = value;
				if (IsMuted)
				{
					IsMuted = false;
				}
				// The service takes a fraction, so 50 becomes 0.5.
				playbackVolumeService.SetPlaybackVolume(volume / 100.0);
				NotifyAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Scales the speaker graphic from half to full size: volume 0 gives 0.5, 50 gives 0.75,
		/// 100 gives 1.0.
		/// </summary>
		public double VolumeGraphicsSize => Volume / 200.0 + 0.5;

		public Visibility MutedGraphicsVisibility
		{
			get
			{
				if (!IsMuted)
				{
					return Visibility.Hidden;
				}
				return Visibility.Visible;
			}
		}

		public Visibility NotMutedGraphicsVisibility
		{
			get
			{
				if (!IsMuted)
				{
					return Visibility.Visible;
				}
				return Visibility.Hidden;
			}
		}

		private bool IsMuted
		{
			get
			{
				return isMuted;
			}
			set
			{
				isMuted = value;
				playbackVolumeService.SetPlaybackMute(isMuted);
				NotifyAllPropertiesChanged();
			}
		}

		public VolumeControlViewModel()
			: this(ServiceLocator.Get<IRecordingSearchService>(), ServiceLocator.Get<IPlaybackVolumeService>())
		{
		}

		public VolumeControlViewModel(IRecordingSearchService recordingSearchService, IPlaybackVolumeService playbackVolumeService)
		{
			this.recordingSearchService = recordingSearchService;
			this.playbackVolumeService = playbackVolumeService;
			volume = DefaultVolume;
			isMuted = DefaultIsMuted;
			ToggleMuteVolumeCommand = new RelayCommand((object obj) =>
			{
				IsMuted = !IsMuted;
			}, null);
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			recordingSearchService.SearchFinished += OnSearchFinished;
			playbackVolumeService.PlaybackVolumeChanged += OnPlaybackVolumeChanged;
			playbackVolumeService.PlaybackMuteChanged += OnPlaybackMuteChanged;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			recordingSearchService.SearchFinished -= OnSearchFinished;
			playbackVolumeService.PlaybackVolumeChanged -= OnPlaybackVolumeChanged;
			playbackVolumeService.PlaybackMuteChanged -= OnPlaybackMuteChanged;
		}

		private void OnPlaybackVolumeChanged(object sender, PlaybackVolumeChangedEventArgs args)
		{
			// Events whose sender is a VolumeControlViewModel are skipped. The field is set
			// directly rather than through Volume, so the value is not sent back to the service
			// and mute is left alone; 0.3 becomes 30.
			if (!(sender is VolumeControlViewModel))
			{
				volume = args.Volume * 100.0;
				NotifyAllPropertiesChanged();
			}
		}

		private void OnPlaybackMuteChanged(object sender, PlaybackMuteChangedEventArgs args)
		{
			if (!(sender is VolumeControlViewModel))
			{
				// Unlike volume, mute goes through IsMuted, so the service is told the resulting
				// state.
				if (args.ToggleMute)
				{
					IsMuted = !IsMuted;
				}
				else
				{
					IsMuted = args.IsMuted;
				}
			}
		}

		private void OnSearchFinished(object sender, SearchFinishedEventArgs e)
		{
			// Any finished search clears mute and reports it to the service.
			IsMuted = false;
		}
	}
}

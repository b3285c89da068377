/*
 * Carries a new playback volume value, set once at construction.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Playback
{
	public class PlaybackVolumeChangedEventArgs : EventArgs
	{
		public double Volume { get; private set; }

		public PlaybackVolumeChangedEventArgs(double volume)
		{
			Volume = volume;
		}
	}
}

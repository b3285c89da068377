/*
 * Scans batches of media frames and raises FrameTampered for each frame whose signature result is
 * Undetermined or Invalid, tagging the event with the recording given at construction. Other
 * results raise nothing. Each flagged frame is logged at info level after its event handlers have
 * run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private
{
	public class DigitalSignatureStatusChecker : IDigitalSignatureStatusChecker
	{
		private readonly Client.Configuration.Cameras.ScheduledExport.Data.RecordingViewModel recordingViewModel;

		/// <summary>
		/// Null until the first subscriber, which is why RaiseEvent checks it; add and remove use a
		/// compare-and-swap retry loop so that subscriptions made at the same time are not lost.
		/// </summary>
		private EventHandler<FrameTamperedEventArgs> frameTampered;

		public event EventHandler<FrameTamperedEventArgs> FrameTampered
		{
			add
			{
				EventHandler<FrameTamperedEventArgs> current = frameTampered;
				EventHandler<FrameTamperedEventArgs> previous;
				do
				{
					previous = current;
					EventHandler<FrameTamperedEventArgs> newValue = (EventHandler<FrameTamperedEventArgs>)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref frameTampered, newValue, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler<FrameTamperedEventArgs> current = frameTampered;
				EventHandler<FrameTamperedEventArgs> previous;
				do
				{
					previous = current;
					EventHandler<FrameTamperedEventArgs> newValue = (EventHandler<FrameTamperedEventArgs>)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref frameTampered, newValue, previous);
				}
				while (current != previous);
			}
		}

		public DigitalSignatureStatusChecker(Client.Configuration.Cameras.ScheduledExport.Data.RecordingViewModel recordingViewModel)
		{
			Parameter.RequiresNotNull(recordingViewModel, "recordingViewModel");
			this.recordingViewModel = recordingViewModel;
		}

		/// <summary>
		/// Handlers run synchronously on the calling thread, once per flagged frame: a batch with
		/// two invalid frames and one unsigned frame raises three events. A null sequence throws
		/// when enumerated.
		/// </summary>
		public void CheckStatus(IEnumerable<MediaFrame> mediaFrames)
		{
			foreach (MediaFrame mediaFrame in mediaFrames)
			{
				switch (mediaFrame.DigitalSignatureValidity)
				{
				// Undetermined: the frame carries no signature (the media format has no separate unknown result).
				case DigitalSignatureResult.Undetermined:
					OnFrameTampered(FrameTamperedCode.NotSet, mediaFrame.StartTime);
					Log.Info("Digital signature is not set at: " + mediaFrame.StartTime);
					break;
				case DigitalSignatureResult.Invalid:
					OnFrameTampered(FrameTamperedCode.Invalid, mediaFrame.StartTime);
					Log.Info("Digital signature is invalid at: " + mediaFrame.StartTime);
					break;
				}
			}
		}

		/// <summary>
		/// Every tamper event passes through here, so a subclass can observe or suppress it.
		/// </summary>
		protected virtual void OnFrameTampered(FrameTamperedEventArgs e)
		{
			RaiseEvent(frameTampered, e);
		}

		private void OnFrameTampered(FrameTamperedCode frameTamperedCode, DateTime mediaStartTime)
		{
			OnFrameTampered(new FrameTamperedEventArgs(frameTamperedCode, mediaStartTime, recordingViewModel));
		}

		/// <summary>
		/// The handler arrives as a parameter, so the null check and the call use the same snapshot
		/// even if a subscriber leaves in between.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}

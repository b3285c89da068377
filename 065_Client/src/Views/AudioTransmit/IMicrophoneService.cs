/*
 * Checks whether a microphone is available and delivers its audio as MediaFrame items into an
 * IWriteFilter. Delivery takes a startedAction callback and a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming;

namespace Client.Views.AudioTransmit
{
	public interface IMicrophoneService
	{
		bool IsMicrophoneAvailable();

		Task DeliverAudioFromMicrophoneAsync(IWriteFilter<MediaFrame> targetFilter, Action startedAction, CancellationToken ct);
	}
}

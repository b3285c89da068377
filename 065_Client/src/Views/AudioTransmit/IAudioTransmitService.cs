/*
 * Transmits audio to a camera asynchronously. It takes a startedAction callback and a cancellation
 * token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Views.AudioTransmit
{
	public interface IAudioTransmitService
	{
		Task TransmitAudioAsync(IdDto cameraId, Action startedAction, CancellationToken ct);
	}
}

/*
 * Streams microphone audio to a camera over one long-running chunked HTTP POST. The public
 * TransmitAudioAsync resolves the camera's media-server session and upload URI, then sends a
 * PushStreamContent whose callback runs the private overload. That overload builds a writer chain
 * (end-of-stream framing, media-frame serialization, optional AES encryption, raw stream writes)
 * and lets the microphone service push audio through it until it finishes or is cancelled.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using CA.Core.Security.Cryptography;
using Client.Common.MediaStreaming;
using AcsCore.MediaStreaming;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Views.AudioTransmit.Private
{
    internal class AudioTransmitService : IAudioTransmitService
    {
        private readonly IAesEncryptionService aesEncryptionService;
        private readonly IMediaServerSessionService mediaServerSessionService;
        private readonly IMediaStreamUriService mediaStreamUriService;
        private readonly IMicrophoneService microphoneService;

        public AudioTransmitService(IAesEncryptionService aesEncryptionService, IMediaServerSessionService mediaServerSessionService, IMediaStreamUriService mediaStreamUriService, IMicrophoneService microphoneService)
        {
            this.aesEncryptionService = aesEncryptionService;
            this.mediaServerSessionService = mediaServerSessionService;
            this.mediaStreamUriService = mediaStreamUriService;
            this.microphoneService = microphoneService;
        }

        public async Task TransmitAudioAsync(IdDto cameraId, Action startedAction, CancellationToken ct)
        {
            Log.Info($"Transmitting audio to camera {cameraId}");
            // The camera id's server part is cast to the communication layer's ServerId type for
            // the session and URI lookups.
            var serverId = (Telvonex.ClientCommunication.Servers.ServerId)cameraId.ServerId;
            // If the server has no session record, the method returns quietly: nothing is sent and
            // startedAction is never called.
            if (!mediaServerSessionService.TryGetMediaServerSessionRecord(serverId, out var sessionRecord))
            {
                return;
            }

            var uri = mediaStreamUriService.GetHttpAudioTransmitUri(
                serverId,
                cameraId,
                sessionRecord);

            try
            {
                using var httpClient = new HttpClient();
                // With an infinite timeout, HttpClient does not abort a POST that lasts as long as
                // the user keeps speaking.
                httpClient.Timeout = Timeout.InfiniteTimeSpan;

                // The caller's token goes only into the audio pump inside the body callback; the
                // send itself is given CancellationToken.None below.
                using var content = new PushStreamContent(async stream => await TransmitAudioAsync(stream, sessionRecord.EncryptionKey, startedAction, ct));
                using var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                requestMessage.Content = content;

                // Chunked transfer lets the body be sent without knowing its length in advance,
                // and ConnectionClose asks for the connection not to be kept alive afterwards.
                requestMessage.Headers.TransferEncodingChunked = true;
                requestMessage.Headers.ConnectionClose = true;

                Log.Debug("Sending POST request");
                var response = await httpClient.SendAsync(requestMessage, CancellationToken.None);
                Log.Debug($"Response: {response}");
            }
            finally
            {
                Log.Info("Transmit audio ended");
            }
        }

        private async Task TransmitAudioAsync(Stream stream, EncryptionKey encryptionKey, Action startedAction, CancellationToken ct)
        {
            // Chain order, outermost first: end-of-stream frame writer, then media frame
            // serializer, then either encryption followed by the stream writer, or the stream
            // writer alone.
            var dataCollector = new EndOfStreamFrameWriter
                                {
                                    Output = new MediaFrameStreamWriter
                                             {
                                                 Output = GetDataWriter(stream, encryptionKey)
                                             }
                                };

            await microphoneService.DeliverAudioFromMicrophoneAsync(dataCollector, startedAction, ct);

            Log.Debug("Transmit audio ended");
        }

        private IWriteFilter<DataSpan> GetDataWriter(Stream stream, EncryptionKey encryptionKey)
        {
            // Every write is flushed at once, so each audio block goes out on the request stream
            // as soon as it is produced.
            var streamTargetWriteFilter = new TargetWriteFilter(new TargetWriter((buffer, offset, count) =>
            {
                stream.Write(buffer, offset, count);
                stream.Flush();
            }));

            IWriteFilter<DataSpan> dataWriter;

            if (IsEncryptionUsed(encryptionKey))
            {
                Log.Debug("Encrypting audio transmit data");
                // Each data span is encrypted with the session key before it reaches the stream
                // writer.
                dataWriter = new ByteArrayEncryptionFilter(aesEncryptionService, encryptionKey)
                             {
                                 Output = streamTargetWriteFilter
                             };
            }
            else
            {
                Log.Warn($"Audio transmit data is not encrypted");
                dataWriter = streamTargetWriteFilter;
            }

            return dataWriter;
        }

        private static bool IsEncryptionUsed(EncryptionKey encryptionKey)
        {
            // Both the key and the nonce must be present. A null key object, or either part
            // missing, sends the audio unencrypted.
            return encryptionKey?.Key != null && encryptionKey.Nonce != null;
        }
    }
}

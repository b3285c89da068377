/*
 * Streams microphone audio for one device to its media server. TransmitAudioAsync looks up the
 * server's session and opens a write channel through GetTransmitChannelAsync. That channel is
 * wrapped for AES encryption when the session has both a key and a nonce. The channel is wrapped
 * in a DataChannelWriter and handed to the transmit chain runner. A linked cancellation token lets
 * a lost connection stop the run, and that case is reported as a MediaException rather than an
 * ordinary cancellation.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;
using CA.Core.Security.Cryptography;
using Client.Common.MediaStreaming;
using NAudio.Wave;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Client.LiveView.AudioTransmit.Private
{
    internal class AudioTransmitService : IAudioTransmitService
    {
        private readonly IAudioTransmitFacade audioTransmitFacade;
        private readonly IMediaStreamingService mediaStreamingService;
        private readonly IAudioTransmitChainRunner transmitChainRunner;
        private readonly IAesEncryptionService aesEncryptionService;
        private readonly IMediaServerSessionService mediaServerSessionService;
        private readonly IMediaStreamUriService mediaStreamUriService;

        public AudioTransmitService(IAudioTransmitFacade audioTransmitFacade, IMediaStreamingService mediaStreamingService, IAudioTransmitChainRunner transmitChainRunner, IAesEncryptionService aesEncryptionService,
            IMediaServerSessionService mediaServerSessionService, IMediaStreamUriService mediaStreamUriService)
        {
            this.audioTransmitFacade = audioTransmitFacade;
            this.mediaStreamingService = mediaStreamingService;
            this.transmitChainRunner = transmitChainRunner;
            this.aesEncryptionService = aesEncryptionService;
            this.mediaServerSessionService = mediaServerSessionService;
            this.mediaStreamUriService = mediaStreamUriService;
        }

        public bool IsMicrophoneAvailable()
        {
            // True when NAudio reports at least one wave input device; zero devices means no
            // microphone can be captured.
            return WaveIn.DeviceCount > 0;
        }

        public async Task TransmitAudioAsync(IdDto deviceId, Action startedAction, CancellationToken ct)
        {
            var serverId = deviceId.ServerId;
            // Without a session entity for the server there is nothing to build the URI or key
            // from, so the method returns quietly: no channel is opened and the chain never runs.
            if (!mediaServerSessionService.TryGetMediaServerSessionEntity(serverId, out var mediaServerSessionEntity))
            {
                return;
            }

            using (var transmitChannel = await GetTransmitChannelAsync(serverId, deviceId, mediaServerSessionEntity, ct))
            {
                // Linked to the caller's token so the run stops on either caller cancellation or
                // the connection-lost callback below.
                using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    // Records why cancellation happened, because both sources surface as the same
                    // OperationCanceledException.
                    bool channelConnectionLost = false;
                    Action connectionLostCallback = () =>
                    {
                        channelConnectionLost = true;
                        linkedTokenSource?.Cancel();
                    };

                    var dataChannelWriter = new DataChannelWriter(transmitChannel, connectionLostCallback);

                    try
                    {
                        await transmitChainRunner.RunAsync(dataChannelWriter, linkedTokenSource.Token, startedAction);
                    }
                    catch (OperationCanceledException)
                    {
                        // Only a cancellation caused by the writer's lost-connection callback
                        // becomes a MediaException; a caller-requested cancel is rethrown
                        // unchanged.
                        if (channelConnectionLost)
                        {
                            throw new MediaException("Connection to server lost.");
                        }

                        throw;
                    }
                }
            }
        }

        private async Task<IWriteChannel> GetTransmitChannelAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IdDto deviceId, MediaServerSessionEntity mediaServerSessionEntity, CancellationToken ct)
        {
            var audioTransmitUri = mediaStreamUriService.GetHttpAudioTransmitUri(serverId, deviceId, mediaServerSessionEntity);
            var dataChannel = await mediaStreamingService.GetWriteChannelAsync(serverId, audioTransmitUri, ct);

            // Encryption needs both Key and Nonce; a session with either missing gets the raw
            // channel and a warning in the log.
            if (IsEncryptionUsed(mediaServerSessionEntity.EncryptionKey))
            {
                Log.Debug("Encrypting audio transmit data");
                return new EncryptedDataChannel(aesEncryptionService, dataChannel, mediaServerSessionEntity.EncryptionKey);
            }
            else
            {
                Log.Warn($"Audio transmit data is not encrypted");
                return dataChannel;
            }
        }

        private static bool IsEncryptionUsed(EncryptionKey encryptionKey)
        {
            // A null EncryptionKey object counts as no encryption, as does a key object missing
            // either part.
            return encryptionKey?.Key != null && encryptionKey?.Nonce != null;
        }
    }
}

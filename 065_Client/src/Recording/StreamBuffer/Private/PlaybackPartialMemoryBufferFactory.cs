namespace Client.Recording.StreamBuffer.Private
{
    using System;

    using Client.Configuration.Cameras.ScheduledExport.Data;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Provides buffers that keep part of a recording in memory during playback.
    /// </summary>
    public class PlaybackPartialMemoryBufferFactory : IStreamBufferFactory
    {
        /// <summary>
        /// Critical duration and restart delay are fixed for every buffer, while the normal
        /// duration comes from the caller.
        /// </summary>
        private static readonly TimeSpan BufferCriticalDuration = TimeSpan.FromSeconds(2.0);
        private static readonly TimeSpan BufferRestartDelay = TimeSpan.FromSeconds(1.0);

        private readonly IServerInformationService serverInformationService;
        private readonly TimeSpan bufferNormalDuration;
        private readonly TimeSpan bufferLowDuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackPartialMemoryBufferFactory" /> class using the default instance of <see cref="IServerInformationService" />.
        /// </summary>
        public PlaybackPartialMemoryBufferFactory(TimeSpan bufferNormalDuration)
            : this(ServiceLocator.Get<IServerInformationService>(), bufferNormalDuration)
        {
        }

        public PlaybackPartialMemoryBufferFactory(IServerInformationService serverInformationService, TimeSpan bufferNormalDuration)
        {
            this.serverInformationService = serverInformationService;
            this.bufferNormalDuration = bufferNormalDuration;
            // The low mark is 30 percent of the normal duration, so a 10 second normal buffer
            // gives a 3 second low mark.
            this.bufferLowDuration = TimeSpan.FromSeconds(bufferNormalDuration.TotalSeconds * 0.3);
        }

        /// <summary>
        /// Must be set before Create is called, or Create throws.
        /// </summary>
        internal RecordingPartialMemoryBuffer.HasBufferedTooMuch HasBufferedTooMuch { get; set; }

        /// <summary>
        /// Creates a new instance of IStreamBuffer that keeps a part of the data in primary memory and streams the selected recording.
        /// </summary>
        /// <param name="recordingViewModel">Recording that is selected for playback</param>
        /// <returns>Returns an instance of IStreamBuffer</returns>
        public IStreamBuffer Create(RecordingViewModel recordingViewModel)
        {
            if (this.HasBufferedTooMuch == null)
            {
                throw new InvalidOperationException("HasBufferedTooMuch must be set.");
            }

            // Can return no information for an unknown server; the result is passed on unchecked.
            var serverInformation = this.serverInformationService.TryGetServerInformation(recordingViewModel.ServerId);
            return new RecordingPartialMemoryBuffer(
                serverInformation,
                new DigitalSignatureStatusChecker(recordingViewModel),
                recordingViewModel.StartTime,
                recordingViewModel.EndTime,
                recordingViewModel.SequenceId,
                bufferNormalDuration,
                bufferLowDuration,
                BufferCriticalDuration,
                BufferRestartDelay,
                this.HasBufferedTooMuch);
        }
    }
}

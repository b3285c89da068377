namespace Client.Recording.StreamBuffer
{
    using System;
    using System.IO;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using AcsCore.MediaFileFormat;
    using global::Client.Configuration.Cameras.ScheduledExport.Data;
    using Private;
    using Private.DiskBuffering;
    using Telvonex.Core;

    /// <summary>
    /// Factory object for creating <see cref="PlaybackDiskBuffer"/> objects. 
    /// </summary>
    public class PlaybackDiskBufferFactory : IStreamBufferFactory
    {
        /// <summary>
        /// Frame rate used to size segments when the target rate is zero or above this cap, so a
        /// segment never spans fewer seconds than framesPerSegment / 30.
        /// </summary>
        private const double MaxFrameRate = 30d;

        private readonly IServerInformationService serverInformationService;
        private readonly PlaybackQuality playbackQuality;
        private readonly int framesPerSegment;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackDiskBufferFactory"/> class.
        /// </summary>
        /// <param name="playbackQuality">The rate amount that the camera is playback with.</param>
        public PlaybackDiskBufferFactory(PlaybackQuality playbackQuality)
            : this(ServiceLocator.Get<IServerInformationService>(), playbackQuality)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackDiskBufferFactory"/> class.
        /// </summary>
        /// <param name="serverInformationService">The service providing information about the servers.</param>
        /// <param name="playbackQuality">The rate amount that the camera is playback with</param>
        public PlaybackDiskBufferFactory(IServerInformationService serverInformationService, PlaybackQuality playbackQuality)
        {
            Parameter.RequiresNotNull(serverInformationService);
            Parameter.RequiresNotNull(playbackQuality);

            this.serverInformationService = serverInformationService;
            this.playbackQuality = playbackQuality;
            // Read once here, so a settings change only affects factories created afterwards.
            this.framesPerSegment = Properties.Settings.Default.DiskSpaceBufferFramesPerFile;
        }

        /// <summary>
        /// Creates a disk buffer for the specified recording.
        /// </summary>
        /// <param name="recordingViewModel">The recording to create a disk buffer for.</param>
        /// <returns>The created disk buffer.</returns>
        public IStreamBuffer Create(RecordingViewModel recordingViewModel)
        {
            Parameter.RequiresNotNull(recordingViewModel);

            var mediaFileReadBufferSize = Properties.Settings.Default.DiskSpaceBufferMediaFileReadBufferSize;

            // Building network support
            var serverInformation = serverInformationService.TryGetServerInformation(recordingViewModel.ServerId);
            // Each buffer gets its own connection and reader; serverInformation is passed on as
            // returned, even if the lookup found nothing.
            var serverConnection = new Private.ServerConnection(serverInformation);
            var serverConnectionReader = new ServerConnectionReader(serverConnection);
            var statusFrameFilter = new StatusFrameFilter();
            // Frames flow reader -> status filter -> file writer; each Output can be set only
            // once, so this chain is wired exactly once per buffer.
            serverConnectionReader.Output = statusFrameFilter;

            // Building the Time Segment Support
            var timeSegmentInterval = CalculateTimeSegmentDuration(recordingViewModel.TargetFrameRate);
            // Segment length follows the target frame rate, so each file holds about
            // framesPerSegment frames.
            var timeSegments = new TimeSegments(recordingViewModel.StartTime, recordingViewModel.EndTime, timeSegmentInterval);

            // Setting up the Local Disk Buffer support
            var diskBufferId = Guid.NewGuid().ToString().Trim('{', '}');
            var diskBufferDirectoryManager = ServiceLocator.Get<IDiskSpaceMonitorService>();
            var bufferDirectoryPathBase = diskBufferDirectoryManager.BaseDirectoryPath;
            var bufferDirectoryPath = Path.Combine(bufferDirectoryPathBase, diskBufferId);

            // Building local buffering support
            var fileRemover = new BufferFileRemover();
            var fileCompletion = new BufferFileCompletion();
            // The directory is sized to one file slot per time segment.
            var fileDirectory = new BufferFileDirectory(fileRemover, fileCompletion, bufferDirectoryPath, timeSegments.Count);
            var fileManager = new BufferFileManager(serverConnectionReader, fileDirectory, fileCompletion, diskBufferDirectoryManager, timeSegments, statusFrameFilter, recordingViewModel.SequenceId, recordingViewModel.StartTime, recordingViewModel.EndTime);
            var fileSearcher = new BufferFileSearcher(fileManager, fileCompletion);
            var streamFileProvider = new BufferFileProvider(fileManager, new BufferFileNamer(bufferDirectoryPath), new FileStreamCreator());
            var fileWriter = new MultipleFileWriter(streamFileProvider, new FileDurationSplittingStrategy(timeSegments), ServiceLocator.Get<Telvonex.MediaStreaming.ITelvonexMediaTypeService>(), ServiceLocator.Get<IMediaFileFormatHandler>());
            
            // The provider needs the writer that uses it, so it is initialized after both exist.
            streamFileProvider.Initialize(fileWriter);

            // Closes the chain only after the writer is fully set up, so no frame reaches a
            // half-built writer.
            statusFrameFilter.Output = fileWriter;
            var fileReaderFactory = new BufferFileReaderFactory(playbackQuality, mediaFileReadBufferSize, new FileStreamCreator());
            var fileReaderCollection = new BufferFileReaderCollection(fileReaderFactory);
            var digitalSignatureStatusChecker = new DigitalSignatureStatusChecker(recordingViewModel);
            return new PlaybackDiskBuffer(recordingViewModel.StartTime, recordingViewModel.EndTime, diskBufferId, fileManager, fileDirectory, fileSearcher, fileReaderCollection, diskBufferDirectoryManager, playbackQuality, digitalSignatureStatusChecker);
        }

        /// <summary>
        /// Calculates the length of time that each segment should contain.
        /// </summary>
        /// <param name="targetFrameRate">The target frame rate of the camera.</param>
        /// <returns>The duration of each segment.</returns>
        private TimeSpan CalculateTimeSegmentDuration(double targetFrameRate)
        {
            Parameter.Requires(targetFrameRate >= 0, "targetFrameRate may not be negative");

            // Zero means the rate is unknown; both zero and rates above the cap fall back to the
            // cap, which also avoids dividing by zero.
            if (targetFrameRate == 0 || targetFrameRate > MaxFrameRate)
            {
                targetFrameRate = MaxFrameRate;
            }
            
            // Example: 300 frames per segment at 15 fps gives 20 s segments; at 0 fps or 60 fps it
            // gives 10 s.
            return TimeSpan.FromSeconds(framesPerSegment/targetFrameRate);
        }
    }
}

/*
 * Exports the recordings between a start and a stop time into a single ASF file. RunAsync opens a
 * reader over the recording streams for that interval and builds a chain of write filters that
 * ends in an AsfWriter. It then runs the reader and the chain on a below-normal-priority filter
 * thread through the runner service, awaiting it until it completes or is cancelled. Frames pass
 * first through media type conversion, then optional transcoding, then optional progress
 * reporting, and finally into the writer. The reader is disposed when the run ends, whether it
 * completes or throws.
 */
namespace AcsCore.AsfExport
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using AcsCore.MediaFileFormat;
    using AcsCore.Transcoding;

    using CA.Core.Threading;

    // The application that converts a rsm file to an asf file. For specification of asf see: http://msdn.microsoft.com/en-us/library/bb249069.aspx
    public class AsfConverter
    {
        private readonly IRecordingStreamSearcher recordingStreamSearcher;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;
        private readonly IFilterThreadRunnerService filterThreadRunnerService;

        private readonly DateTime startTime;
        private readonly DateTime stopTime;

        private readonly string filePath;
        private readonly AsfDigitalSignatureAttributes digitalSignatureAttributes;

        private readonly TranscodingConfiguration transcodingConfiguration;

        public AsfConverter(
            IRecordingStreamSearcher recordingStreamSearcher, 
            ITelvonexMediaTypeService telvonexMediaTypeService, 
            IMediaFileFormatHandler mediaFileFormatHandler,
            IFilterThreadRunnerService filterThreadRunnerService,
            DateTime startTime,
            DateTime stopTime,
            string filePath,
            TranscodingConfiguration transcodingConfiguration = null,
            AsfDigitalSignatureAttributes digitalSignatureAttributes = null)
        {
            // Only the searcher is checked here; the other services, the path and the times are
            // handed on to the reader and writer as given.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(recordingStreamSearcher);

            this.recordingStreamSearcher = recordingStreamSearcher;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mediaFileFormatHandler = mediaFileFormatHandler;
            this.filterThreadRunnerService = filterThreadRunnerService;

            this.startTime = startTime;
            this.stopTime = stopTime;

            this.filePath = filePath;
            this.digitalSignatureAttributes = digitalSignatureAttributes;

            this.transcodingConfiguration = transcodingConfiguration;
        }

        public async Task RunAsync(
            TelvonexExportAttributes telvonexExportAttributes,
            CancellationToken ct,
            Action<DateTime> progressAction = null)
        {
            Log.Info("Start ASF conversion to {0}", this.filePath);

            using (var reader = new MultipleFileReader(this.recordingStreamSearcher, this.telvonexMediaTypeService, this.mediaFileFormatHandler))
            {
                // Sample times in the file are measured from the first content frame the writer
                // receives, not from startTime.
                reader.SetTimeInterval(
                    this.startTime,
                    this.stopTime,
                    StartPosition.BeforeOrAtStartTime);

                // The chain is built from the writer outward: each wrapper added below becomes the
                // new head, so the last one added sees frames first.
                IWriteFilter<MediaFrame> output = new AsfWriter(
                    this.telvonexMediaTypeService,
                    this.filePath,
                    telvonexExportAttributes,
                    digitalSignatureAttributes);

                if (progressAction != null)
                {
                    // Because this wraps the writer directly, progress is reported on frames after
                    // any transcoding.
                    output = new ProgressReportingFilter(output, progressAction);
                }

                // The transcoder uses the export attributes' start time. telvonexExportAttributes must
                // not be null when transcoding is configured.
                if (this.transcodingConfiguration != null)
                {
                    output = new MediaFrameTranscodingFilter(
                        this.telvonexMediaTypeService,
                        telvonexExportAttributes.StartTime, 
                        this.transcodingConfiguration) { Output = output };
                }

                // The conversion filter is the head of the chain and is the only output the thread
                // is given; it is built with the H264 and MJPG subtypes.
                IWriteFilter<MediaFrame> mediaTypeConversionOutput = new MediaTypeConversionFilter(
                    DirectShowMediaSubtype.MediaSubtypeH264, 
                    DirectShowMediaSubtype.MediaSubtypeMJPG) { Output = output };

                // The reader is both the thread's source and its input.
                var fileWriterThread = new MediaFrameFilterThread(ThreadPriority.BelowNormal)
                {
                    Source = reader,
                    Input = reader,
                    Output = mediaTypeConversionOutput,
                    ThreadName = "AsfConversion"
                };

                try
                {
                    await this.filterThreadRunnerService.ExecuteAsync(fileWriterThread, ct);
                }
                catch (AggregateException e)
                {
                    // An AggregateException is replaced by its first inner exception, passed
                    // through ExceptionHelper.PreserveStackTrace, so callers see the underlying
                    // error rather than the wrapper; other exceptions propagate unchanged.
                    throw ExceptionHelper.PreserveStackTrace(e.InnerException);
                }
            }

            // Reached only on success; a thrown or cancelled run skips this log line.
            Log.Info($"Completed ASF conversion to '{this.filePath}'");
        }
    }
}

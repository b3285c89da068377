/*
 * Writes one exported recording from a server content stream into a local container file. The
 * constructor keeps its dependencies and reads the container format and the notes flag once.
 * DownloadRecordingAsync picks a container writer and file extension from the format, then hands
 * the private overload to the writer as a callback. The writer calls back with its output filter,
 * and the overload builds a filter chain: stream reader, buffering, frame parsing, optional
 * decryption, progress reporting and finally the writer. The chain runs as a below-normal-priority
 * filter thread through the runner service.
 */
using System.IO;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.ServerClientConnection;

using Client.Common.Cameras.Data;
using Client.Views.Tab.Playback.Settings;

using CA.Core.Security.Cryptography;

using AcsCore.Export;
using AcsCore.MediaStreaming;
using AcsCore.Transcoding;

using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using AcsCore.Export;

namespace Client.Recordings.Export.Private
{
    class RecordingDownload

    {
        private readonly MediaContainerFormat mediaContainerFormat;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly bool includeNotes;
        private readonly bool includeAudio;
        private readonly string digitalSignature;
        private readonly IAesEncryptionService encryptionService;
        private readonly Stream contentStream;
        private readonly EncryptionKey encryptionKey;
        private readonly Action<DateTime> progressAction;
        private readonly string filePathWithoutExtension;
        private readonly ExportRequestDto recording;
        private readonly IFilterThreadRunnerService filterThreadRunnerService;
        private readonly CameraModel camera;

        public RecordingDownload(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            string digitalSignature,
            IAesEncryptionService encryptionService,
            Stream contentStream,
            EncryptionKey encryptionKey,
            Action<DateTime> progressAction,
            string filePathWithoutExtension,
            ExportRequestDto recording,
            IRecordingUserSettings recordingUserSettings,
            IFilterThreadRunnerService filterThreadRunnerService,
            CameraModel camera)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.digitalSignature = digitalSignature;
            this.encryptionService = encryptionService;
            this.contentStream = contentStream;
            this.encryptionKey = encryptionKey;
            this.progressAction = progressAction;
            this.filePathWithoutExtension = filePathWithoutExtension;
            this.recording = recording;
            this.filterThreadRunnerService = filterThreadRunnerService;
            this.camera = camera;

            // These values are fixed at construction, so a settings change made during a download
            // is not picked up.
            mediaContainerFormat = Converter.ToMediaContainerFormat(recording.MediaContainerFormat);
            includeNotes = recordingUserSettings.IncludeNotesInExport;
            includeAudio = recording.IsAudioEnabled;
        }

        public async Task DownloadRecordingAsync(CancellationToken ct)
        {
            // The attributes feed the ASF and MKV writers; the MP4 writer is created without them.
            TelvonexExportAttributes exportAttributes = ExportHelper.GetExportAttributes(recording, camera, includeNotes);

            (IMediaContainerWriter containerWriterFilter, string filePath) = GetContainerWriterAndFilePath(exportAttributes);

            // The method group refers to the private overload with the output-filter parameter, so
            // the writer drives the read pipeline into its own sink.
            await containerWriterFilter.WriteContainerAsync(filePath, DownloadRecordingAsync, ct);
        }

        private (IMediaContainerWriter, string) GetContainerWriterAndFilePath(
            TelvonexExportAttributes exportAttributes)
        {
            IMediaContainerWriter mediaContainerWriter;
            string filePath;
            switch (mediaContainerFormat)
            {
                case MediaContainerFormat.ASF:
                    mediaContainerWriter =
                        new AsfContainerWriter(
                            telvonexMediaTypeService,
                            exportAttributes,
                            ExportHelper.GetAsfSignatureAttributes(digitalSignature));
                    // ChangeExtension replaces any existing extension, so "export" and "export.v2"
                    // both become "export.asf".
                    filePath = Path.ChangeExtension(filePathWithoutExtension, ".asf");
                    break;
                case MediaContainerFormat.MP4:
                    mediaContainerWriter = new Mp4ContainerWriter();
                    filePath = Path.ChangeExtension(filePathWithoutExtension, ".mp4");
                    break;
                case MediaContainerFormat.MKV:
                    mediaContainerWriter = new MatroskaContainerWriter(exportAttributes);
                    filePath = Path.ChangeExtension(filePathWithoutExtension, ".mkv");
                    break;
                default:
                    // Any format not handled above stops the export with an exception.
                    throw Asserter.FailException("Invalid media container format: {0}", mediaContainerFormat);
            }

            return (mediaContainerWriter, filePath);
        }

        private IWriteFilter<MediaFrame> GetOutputFilterWithDecryption(IWriteFilter<MediaFrame> outputFilter)
        {
            // Without a key, frames reach the writer exactly as read from the stream, and a
            // warning is logged.
            if (encryptionKey == null)
            {
                Log.Warn("No encryption is used when exporting");
                return outputFilter;
            }

            // Decryption sits directly in front of the writer, so every earlier stage handles
            // encrypted frames.
            return new MediaFrameDecryptionFilter(encryptionService, encryptionKey)
            {
                Output = outputFilter
            };
        }

        private async Task DownloadRecordingAsync(IWriteFilter<MediaFrame> outputFilter, CancellationToken ct)
        {
            // Reads through contentStream.Read. This class never disposes the stream, so the
            // caller keeps ownership of it.
            var sourceReadFilter = new SourceReadFilter(new SourceReader(contentStream.Read));

            var mediaFrameReadFilter = new MediaFrameStreamReader
            {
                Input = new BufferingDataSpanReader(minimumReadBufferLength: 65536)
                {
                    Input = sourceReadFilter
                }
            };

            outputFilter = GetOutputFilterWithDecryption(outputFilter);

            // Wrapping the final output means progress is reported only for frames that get past
            // decryption.
            var progressFilter = new ProgressReportingFilter(outputFilter, progressAction);

            // Below-normal priority and a fixed thread name keep export work apart from the UI and
            // make it easy to identify.
            var filterThread = new MediaFrameFilterThread(System.Threading.ThreadPriority.BelowNormal)
            {
                Source = sourceReadFilter,
                Input = mediaFrameReadFilter,
                Output = progressFilter,
                ThreadName = "RecordingExport"
            };

            // The token is handed to the runner, which executes the filter thread until it
            // finishes or is cancelled.
            await filterThreadRunnerService.ExecuteAsync(filterThread, ct);
        }
    }
}

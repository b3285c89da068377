using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using CA.Core.Extensions.System;
using System;
using System.IO;

namespace AcsCore.MediaFileFormat.Metadata
{
    /// <summary>
    /// Class to handle reading and parsing a metadata media format.
    /// </summary>
    public class MetadataFormatReader : IMetadataFormatReader
    {
        private readonly BinaryReader reader;

        /// <summary>
        /// The four-byte format version at the start of the stream is read lazily, on first frame
        /// access or position access.
        /// </summary>
        private bool isInitialized;

        private DateTime latestFrameTime = DateTime.MinValue;
        private DateTime targetFrameTime = DateTime.MinValue;

        private uint formatVersion;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reader">A binary reader. The reader must have a seekable stream.</param>
        /// <exception cref="ArgumentNullException">Thrown if the input parameter is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the input stream of the <see cref="BinaryReader" /> is not seekable.</exception>
        public MetadataFormatReader(BinaryReader reader)
        {
            Parameter.RequiresNotNull(reader, nameof(reader));
            Parameter.Requires(reader.BaseStream.CanSeek);

            this.reader = reader;
        }

        /// <inheritdoc/>
        public long Position
        {
            get
            {
                InitializeIfNecessary();
                return reader.BaseStream.Position;
            }

            set
            {
                InitializeIfNecessary();
                reader.BaseStream.Position = value;
            }
        }

        /// <inheritdoc/>
        public MediaFrame GetFrame()
        {
            InitializeIfNecessary();

            try
            {
                MediaFrame frame;
                // Skips frames older than the target time, then moves the target to the returned
                // frame's time. Later calls skip nothing older than that.
                do
                {
                    frame = MetadataFileFormatHandler.ReadMetadataFrame(reader, formatVersion);

                    latestFrameTime = frame.StartTime;
                }
                while (latestFrameTime < targetFrameTime);

                targetFrameTime = frame.StartTime;

                return frame;
            }
            catch (MediaException e)
            {
                // A truncated file ends as a normal end of stream frame, so the caller can move on
                // to the next file. Other media errors propagate.
                if (e.InnerException is EndOfStreamException)
                {
                    // Compability for restart of streaming at end of stream.
                    return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfStream);
                }

                throw;
            }
        }

        /// <inheritdoc/>
        public void SetStartTime(DateTime startTime)
        {
            Log.Debug("Set start time {0}", startTime.ToDetailedString());

            targetFrameTime = startTime;
        }

        private void InitializeIfNecessary()
        {
            if (isInitialized)
            {
                return;
            }

            Initialize();
        }

        /// <summary>
        /// Initialize the reader, that is, read the version number.
        /// </summary>
        /// <exception cref="ReadMediaException">Thrown if there was a problem reading the stream.</exception>
        private void Initialize()
        {
            try
            {
                formatVersion = reader.ReadUInt32();
            }
            catch (IOException e)
            {
                throw new ReadMediaException("Could not read format version.", e);
            }
            catch (OperationCanceledException e)
            {
                throw new GeneralMediaException("Could not read format version.", e);
            }

            Log.Debug($"Found media file version {formatVersion}");
            isInitialized = true;
        }
    }
}

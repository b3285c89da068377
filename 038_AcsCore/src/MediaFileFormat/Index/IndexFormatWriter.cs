/*
 * Writes an index file as a chain of sections. Each section is a 33-byte section header followed
 * by one 25-byte frame header per added frame. Callers must alternate StartSection, any number of
 * AddFrame calls, and CloseSection; the state field enforces this order with
 * InvalidOperationException. The first section also writes the format version and file header.
 * Every later StartSection goes back to patch the previous section header's NextSectionOffset.
 * Section headers are rewritten in place once the start time is known and again on close, so the
 * writer keeps the current and previous headers in memory and needs a seekable stream.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Index
{
    public class IndexFormatWriter : FormatWriter, IIndexFormatWriter
    {
        /// <summary>
        /// StartSection is allowed only in WaitingForSection, and AddFrame and CloseSection only in
        /// WritingToSection.
        /// </summary>
        private enum State
        {
            WaitingForSection,
            WritingToSection
        }

        private readonly ILog log = Log.Create();
        private State state;
        private bool isMediaTypeReceived;
        /// <summary>
        /// Set by the first audio or video frame of a section, which fixes StartTime; later frames
        /// leave StartTime alone.
        /// </summary>
        private bool isSectionStartTimeReceived;

        private IndexSectionHeader currentSection;
        /// <summary>
        /// Offset of the open section's header, kept so that AddFrame and CloseSection can rewrite
        /// the header in place.
        /// </summary>
        private long currentSectionOffset;

        private IndexSectionHeader lastSection;
        /// <summary>
        /// Holds NoMoreSectionOffset until a section has been closed, which tells StartSection to
        /// write the version and file header first. After that it points at the previous section
        /// header, whose NextSectionOffset is patched when the next section begins.
        /// </summary>
        private long lastSectionOffset;

        public IndexFormatWriter(BinaryWriter writer)
            : base(writer)
        {
            log.Debug("Constructing");
            if (writer is null) { throw new ArgumentNullException(nameof(writer)); }
            // Seeking is required because section headers are rewritten at earlier offsets and new
            // sections are appended at the end.
            if (!writer.BaseStream.CanSeek) { throw new ArgumentException("Output stream must be seekable.", nameof(writer)); }
            this.state = State.WaitingForSection;
            this.lastSectionOffset = IndexFileFormatHandler.NoMoreSectionOffset;
        }

        public void StartSection()
        {
            log.Debug("Start section");
            if (this.state != State.WaitingForSection)
            {
                throw new InvalidOperationException("Cannot start new section when state is " + this.state);
            }
            long position;
            try
            {
                // A new section always goes at the end of the stream, and the returned position is
                // where its first byte lands.
                position = this.Writer.BaseStream.Seek(0, SeekOrigin.End);
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not start index section.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Could not start index section.", e);
            }

            // Only the first section written by this writer writes the preamble. On an empty
            // stream the version takes bytes 0-3, so position becomes 4. The header at bytes 4-11
            // records FirstSectionOffset 12, and position ends at 12.
            if (this.lastSectionOffset == IndexFileFormatHandler.NoMoreSectionOffset)
            {
                try
                {
                    this.Writer.Write(IndexFileFormatHandler.CurrentVersion);
                }
                catch (IOException ie)
                {
                    throw new WriteMediaException("Could not start index section.", ie);
                }
                // Advances by the 4 bytes of the uint version, the same size BinaryWriter emitted.
                position += Marshal.SizeOf(IndexFileFormatHandler.CurrentVersion.GetType());
                var header = new IndexFileHeader
                {
                    FirstSectionOffset = position + IndexFileHeader.Size
                };
                header.Write(this.Writer);
                position += IndexFileHeader.Size;
            }
            else
            {
                // Links the previous section to this one by rewriting its header in place, then
                // seeks back to the end so the new header is appended there.
                this.lastSection.NextSectionOffset = position;
                try
                {
                    this.Writer.BaseStream.Seek(this.lastSectionOffset, SeekOrigin.Begin);
                    this.lastSection.Write(this.Writer);
                    position = this.Writer.BaseStream.Seek(this.lastSection.NextSectionOffset, SeekOrigin.Begin);
                }
                catch (IOException e)
                {
                    throw new WriteMediaException("Could not start index section.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new UnauthorizedAccessMediaException("Could not start index section.", e);
                }
            }

            this.currentSectionOffset = position;

            this.currentSection = new IndexSectionHeader
            {
                IsDirty = true // We do not know yet if we will have recorded data in this section later.
            };
            // Frame headers directly follow the 33-byte section header. With a first section at 12
            // they start at 45, then 70, 95 and so on, 25 bytes each.
            this.currentSection.FrameHeadersOffset = this.currentSectionOffset + IndexSectionHeader.Size;
            // Marks this as the last section until a later StartSection patches it.
            this.currentSection.NextSectionOffset = IndexFileFormatHandler.NoMoreSectionOffset;
            this.currentSection.Write(this.Writer);
            this.state = State.WritingToSection;
            // Both flags are per section, so each new section must again open with its own
            // MediaType frame.
            this.isSectionStartTimeReceived = false;
            this.isMediaTypeReceived = false;
        }

        public void AddFrame(IndexFrameHeader frame)
        {
            this.AddFrameChecks(frame);
            if (frame.MajorFormat == MajorFormat.MediaType)
            {
                this.isMediaTypeReceived = true;
            }

            if (!this.isSectionStartTimeReceived)
            {
                // The section must be defined by audio/video, not by eg MajorFormat.Image which can be placed after a keyframe. Make sure we start section at an actual recording.
                if (frame.MajorFormat == MajorFormat.Video || frame.MajorFormat == MajorFormat.Audio)
                {
                    this.currentSection.StartTime = frame.Time;
                    // The section header is written at its own offset and the position restored,
                    // because frame headers are appended at the current position without seeking
                    // to the end.
                    try
                    {
                        // Save current position
                        var currentPosition = this.Writer.BaseStream.Position;

                        // Seek and add the header again because the current time is known.
                        this.Writer.BaseStream.Seek(this.currentSectionOffset, SeekOrigin.Begin);
                        this.currentSection.Write(this.Writer);

                        // Go to current position again...
                        this.Writer.BaseStream.Seek(currentPosition, SeekOrigin.Begin);
                    }
                    catch (IOException e)
                    {
                        throw new WriteMediaException("Could not add frame header to index format.", e);
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        throw new UnauthorizedAccessMediaException("Could not add frame header to index format.", e);
                    }

                    this.isSectionStartTimeReceived = true;
                }
            }

            // No seek comes before this write. It relies on the stream already being at the end
            // after StartSection, the previous frame, or the restore above.
            frame.Write(this.Writer);

            // Continually update stop time. When CloseSection is called the current session has the correct stop time.
            this.currentSection.StopTime = frame.Time;
        }

        public void CloseSection()
        {
            log.Debug("Close section");
            if (this.state != State.WritingToSection)
            {
                throw new InvalidOperationException("Cannot close section when state is " + this.state);
            }
            this.currentSection.IsDirty = false; // Since the section is closed the next starting position is know.

            try
            {
                // Overwrite the current section to be able to set correct frame offsets.
                this.Writer.BaseStream.Seek(this.currentSectionOffset, SeekOrigin.Begin);
                // Persists StartTime, the time of the last added frame as StopTime, and the
                // cleared dirty flag. NextSectionOffset stays -1 unless another section is
                // started. A section with no audio or video frame keeps a StartTime of tick 0.
                this.currentSection.Write(this.Writer);

                // Need append more data so we go back to the end.
                this.Writer.BaseStream.Seek(0, SeekOrigin.End);
            }
            catch (IOException e)
            {
                throw new WriteMediaException("Could not close index section.", e);
            }
            catch (ObjectDisposedException e)
            {
                throw new GeneralMediaException("Could not close index section.", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new UnauthorizedAccessMediaException("Could not close index section.", e);
            }

            // Remembered so that the next StartSection can point this section's NextSectionOffset
            // at the new section.
            this.lastSectionOffset = this.currentSectionOffset;
            this.lastSection = this.currentSection;
            this.state = State.WaitingForSection;
        }

        /// <summary>
        /// Performs sanity checks before frame is added.
        /// </summary>
        /// <param name="frame">The frame.</param>
        private void AddFrameChecks(IndexFrameHeader frame)
        {
            if (this.state != State.WritingToSection)
            {
                throw new InvalidOperationException("Cannot write frame when state is " + this.state);
            }

            // A section must open with exactly one MediaType frame. Any other format first, or a
            // second MediaType, throws GeneralMediaException before anything is written.
            if (!this.isMediaTypeReceived)
            {
                if (frame.MajorFormat != MajorFormat.MediaType)
                {
                    throw new GeneralMediaException("MajorFormat of first frame in section must be MediaType. Found " + $"{frame.MajorFormat}");
                }
            }
            else
            {
                if (frame.MajorFormat == MajorFormat.MediaType)
                {
                    throw new GeneralMediaException("MediaType can only be added once.");
                }
            }
        }
    }
}

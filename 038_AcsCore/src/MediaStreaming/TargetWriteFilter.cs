using System;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A write filter that provides a <see cref="IWriteFilter"/> interface based on a callback.
    /// </summary>
    public class TargetWriteFilter : IWriteFilter<ByteArraySpan>, IWriteFilter<DataSpan>
    {
        private readonly TargetWriter targetWriter;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Initialize an instance of a <see cref="TargetWriteFilter"/> class.
        /// </summary>
        /// <param name="targetWriter">
        /// Action that is invoked when writing target data is triggered.
        /// </param>
        public TargetWriteFilter(TargetWriter targetWriter)
        {
            Parameter.RequiresNotNull(targetWriter);

            this.log.Debug("Constructing");
            this.targetWriter = targetWriter;
        }

        /// <summary>
        /// Starts the filter.
        /// </summary>
        public void Start()
        {
            this.log.Debug("Start");
        }

        /// <summary>
        /// Stops the filter.
        /// </summary>
        public void Stop()
        {
            this.log.Debug("Stop");
        }

        /// <summary>
        /// Write span to target by calling <see cref="TargetWriter"/>.
        /// </summary>
        /// <param name="mediaItem">Media item to write.</param>
        public void Write(ByteArraySpan mediaItem)
        {
            this.log.Trace(mediaItem);
            mediaItem.WriteTo(new WriteByteArraySegment(
                (data, index, length) =>
                {
                    try
                    {
                        // The callback takes a byte array; a segment that is not already one is
                        // copied with ToArray, otherwise the array is passed without copying.
                        // Index and length are cast to int.
                        this.targetWriter(data as byte[] ?? data.ToArray(), (int) index, (int) length);
                    }
                    catch (MediaException)
                    {
                        throw;
                    }
                    catch (Exception e) when (e.IsNotFatal())
                    {
                        // Logged before wrapping so the original exception is recorded even if the
                        // caller drops the MediaException.
                        this.log.Info(e);
                        throw new MediaException(e, "Could not write data to target.");
                    }
                }));
        }

        /// <summary>
        /// Write span to target by writing each span item separately.
        /// </summary>
        /// <param name="mediaItem">Media item to write.</param>
        public void Write(DataSpan mediaItem)
        {
            // Each part of the data span goes to the ByteArraySpan overload in order, so every
            // part gets the same error wrapping.
            mediaItem.WriteTo(new Action<ByteArraySpan>(this.Write));
        }
    }
}

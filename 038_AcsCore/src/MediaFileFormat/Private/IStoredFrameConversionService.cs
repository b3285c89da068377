namespace AcsCore.MediaFileFormat.Private
{
    using System.Collections.Generic;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Responsible for converting frame data.
    /// </summary>
    internal interface IStoredFrameConversionService
    {
        /// <summary>
        /// Gets a media frame which is converted from the input data according to this service and expectations set by
        /// the implementing class.
        /// </summary>
        /// <param name="data">
        /// The data to convert.
        /// </param>
        /// <returns>
        /// A media frame with the repaired data.
        /// A new instance is always returned.
        /// </returns>
        MediaFrame GetRepairedMediaTypeFrame(IReadOnlyList<byte> data);

        /// <summary>
        /// Removes the AU header of an injected AAC frame.
        /// </summary>
        /// <param name="frameData">
        /// The data to repair.
        /// </param>
        /// <returns>
        /// The repaired data.
        /// </returns>
        byte[] GetFrameDataWithoutAacHbrAuHeaderBytes(IReadOnlyList<byte> frameData);
    }
}

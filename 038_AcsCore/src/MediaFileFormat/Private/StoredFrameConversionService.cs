using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming;
namespace AcsCore.MediaFileFormat.Private
{
    /// <summary>
    /// Repairs frames written by older file versions so they can be played as current frames.
    /// </summary>
    internal class StoredFrameConversionService : IStoredFrameConversionService
    {
        private const int AacHbrAuHeaderLength = 4;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        /// <summary>
        /// Initializes a new instance of the <see cref="StoredFrameConversionService"/> class.
        /// </summary>
        /// <param name="telvonexMediaTypeService">The telvonex media type service.</param>
        public StoredFrameConversionService(ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        /// <summary>
        /// Gets the repaired media type frame.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>Media frame</returns>
        public MediaFrame GetRepairedMediaTypeFrame(IReadOnlyList<byte> data)
        {
            // Video types are repaired and put first, followed by all other types unchanged.
            var mediaTypes = telvonexMediaTypeService.GetMediaTypes(data);

            var mediaTypesWithVideoTypeRepaired = mediaTypes.Where(t => t.MajorFormat == MajorFormat.Video)
                                                            .ToArray();
            var repairedVideoTypes = mediaTypesWithVideoTypeRepaired
                                    .Select(t => telvonexMediaTypeService.GetVideoTypeWithRepairedSequenceHeader(t));

            // Except also drops duplicate entries among the remaining types.
            var otherMediaTypes = mediaTypes.Except(mediaTypesWithVideoTypeRepaired);
            var otherMediaTypesWithVideoTypeRepaired = repairedVideoTypes.Concat(otherMediaTypes).ToArray();

            return telvonexMediaTypeService.CreateMediaTypeFrame(otherMediaTypesWithVideoTypeRepaired);
        }

        /// <summary>
        /// Gets the frame data without aac hbr au header bytes.
        /// </summary>
        /// <param name="frameData">The frame data.</param>
        /// <returns>The frame data with the first four bytes of HBR AU header removed  </returns>
        public byte[] GetFrameDataWithoutAacHbrAuHeaderBytes(IReadOnlyList<byte> frameData)
        {
            // Data shorter than the four-byte header gives a negative array size and throws.
            var data = new byte[frameData.Count - AacHbrAuHeaderLength];
            // The first four bytes are dropped: 10 bytes of data give a 6-byte result.
            System.Array.Copy(frameData.ToArray(), AacHbrAuHeaderLength, data, 0, data.Length);

            return data;
        }
    }
}

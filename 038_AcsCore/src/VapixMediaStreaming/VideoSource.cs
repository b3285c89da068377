using Telvonex.Core.Contracts;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// Video source in the Vapix HTTP stream  request.
    /// </summary>
    public class VideoSource
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="VideoSource"/> class.
        ///</summary>
        public VideoSource(
            int sourceIndex = 0,
            bool useOverview = false)
        {
            // Negative indexes are rejected; the default of 0 selects the first source.
            Parameter.Requires(sourceIndex >= 0);

            this.SourceIndex = sourceIndex;
            this.UseOverview = useOverview;
        }

        /// <summary>
        /// Gets the index of the source.
        /// </summary>
        public int SourceIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to stream overview video.
        /// </summary>
        public bool UseOverview { get; private set; }
    }
}

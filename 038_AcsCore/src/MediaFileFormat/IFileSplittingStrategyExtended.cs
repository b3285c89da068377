namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Extends the ability for being able to split <see cref="IMediaFormatWriter"/> at a specific call
    /// <see cref="MustSplitFile"/> and not only checking <see cref="ShouldSplitFile"/>.
    /// </summary>
    /// <remarks>
    /// You may derive from either <see cref="IFileSplittingStrategy"/> or <see cref="IFileSplittingStrategyExtended"/> if you wish.
    /// </remarks>
    public interface IFileSplittingStrategyExtended
    {
        /// <summary>
        /// Checks whether the file of the writer should be split.
        /// </summary>
        /// <param name="writer">The writer to be checked.</param>
        /// <returns>Whether it should split the file of the writer or not.</returns>
        bool ShouldSplitFile(IMediaFormatWriter writer);

        /// <summary>
        /// Checks whether a write should be performed.
        /// </summary>
        /// <param name="writer">The writer to be checked.</param>
        /// <returns>Whether it should split the file of the writer or not.</returns>
        bool MustSplitFile(IMediaFormatWriter writer);
    }
}

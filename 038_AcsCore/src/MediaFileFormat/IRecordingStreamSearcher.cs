namespace AcsCore.MediaFileFormat
{
    using JetBrains.Annotations;
    using System;

    /// <summary>
    /// Searches recording streams with the specified parameters.
    /// </summary>
    public interface IRecordingStreamSearcher
    {
        /// <summary>
        /// Gets a recording stream pair starting at or immediately before a timestamp.
        /// </summary>
        RecordingStreamPair TryGetRecordingStreamPair(DateTime timestamp);

        /// <summary>
        /// Gets a recording stream pair starting immediately before a timestamp.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is similar to the method <see cref="TryGetRecordingStreamPair"/> but with higher accuracy for
        /// the retrieved recording stream pair. It should be used when a method that uses this will guarantee that
        /// the frames before the recording stream are not addressed, f.ex. a forward seek. This method should not
        /// be used when a method that uses this may not guarantee that requested frames are not addressed, f.ex. a
        /// backward seek.
        /// </para><para>
        /// To explain the implementation we will need to map out the recording stream pair file structure. Recording
        /// stream pairs are stored in a directory structure where file writer ids identify the start times.
        /// Essentially the structure is an ordered dictionary with the file writer id as keys:
        /// </para>
        /// <list type="bullet">
        /// <item><description>directory 2020-01-01-183755/</description></item>
        /// <item><description>directory 2020-01-01-184000/</description></item>
        /// <item><description>directory 2020-01-02-190000/</description></item>
        /// </list>
        /// <para>
        /// <see cref="TryGetContinuedRecordingStreamPair"/> will return a continued recording stream pair from a
        /// given start point as is expected. The file writer ids (directories) identify when recording streams pairs
        /// (and files) with the id goes up to. In the example above the pair timestamped with 2020-01-01-183755 is
        /// concerned with recordings until 2020-01-01-184000, when the pair with 2020-01-01-184000 goes into play.
        /// </para><para>
        /// The exact point where this switch occurs with respect to frames in the stream pair is handled by <see cref="IMediaFormatReader"/>.
        /// Usually it is handled when <see cref="IMediaFormatReader.GetFrame(long)"/> is called with an offset to a frame with a timestamp which is equal to
        /// or exceeds the timestamp given by the new file writer id/folder.
        /// </para><para>
        /// This means that it should be ok to retrieve the continued recording steam pair immediately before the given
        /// timestamp. Consequently a forward seek to a timestamp immediately after the folder 184000 should find this
        /// recording stream pair, while a backward seek to this will never find it.
        /// </para>
        /// <para>
        /// <image url="$(SolutionDir)/Documentation/Bitmaps/ContinuedRecordingStreamPair.svg"/>
        /// </para>
        /// </remarks>
        RecordingStreamPair TryGetContinuedRecordingStreamPair(DateTime timestamp, DateTime stopTime);
    }
}

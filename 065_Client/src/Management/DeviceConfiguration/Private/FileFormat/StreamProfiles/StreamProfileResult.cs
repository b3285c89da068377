namespace Client.Management.DeviceConfiguration.Private.FileFormat.StreamProfiles
{
    using System.Collections.Generic;

    /// <summary>
    ///     Contains information about a stream profile parsing result.
    /// </summary>
    internal class StreamProfileResult
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="StreamProfileResult" /> class.
        /// </summary>
        /// <param name="applyStreamProfiles">True if there is a result.</param>
        /// <param name="streamProfiles">Stream profiles.</param>
        public StreamProfileResult(bool applyStreamProfiles, IList<StreamProfile> streamProfiles)
        {
            // ApplyStreamProfiles is true only when the list element exists, including when it is
            // empty. A file without the element yields false and an empty list.
            this.ApplyStreamProfiles = applyStreamProfiles;
            this.StreamProfiles = streamProfiles;
        }

        /// <summary>
        ///     Gets a value indicating whether this configuration should be applied to the transferring device .
        /// </summary>
        public bool ApplyStreamProfiles { get; private set; }

        /// <summary>
        ///     Gets the stream profiles.
        /// </summary>
        public IList<StreamProfile> StreamProfiles { get; private set; }
    }
}

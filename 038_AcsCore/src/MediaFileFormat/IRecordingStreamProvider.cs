namespace AcsCore.MediaFileFormat
{
    using System;
    using System.IO;

    /// <summary>
    /// Provides streams to write a recording to.
    /// </summary>
    /// <remarks>
    /// <para>The streams will be used like this:</para>
    /// <code>
    /// using var mediaStream = recordingStreamProvider.ProvideMediaStream();
    /// using var indexStream = recordingStreamProvider.ProvideIndexStream();
    /// using var metadataStream = recordingStreamProvider.ProvideMetadataStream();
    ///
    /// // record
    ///
    /// recordingStreamProvider.ResetStreams();
    /// </code>
    /// <para>But there are occasions where a renewal is requested. In those cases the streams provided between those
    /// renewals should create a single large recording without gaps and rewinds. However, it is possible that the
    /// provided streams does not satisfy that, f.ex. truncating streams before and after the requested renewal time.
    /// In those cases you need to implement proper merging of the streams. It works like this:</para>
    /// <code>
    /// private DateTime m_renewalTime;
    /// private void HandleRenewalRequested(object sender, RenewalRequestEventArgs args)
    /// {
    ///     m_renewalTime = args.EndTime;
    /// }
    ///
    /// using var mediaStream1 = recordingStreamProvider.ProvideMediaStream();
    /// using var indexStream1 = recordingStreamProvider.ProvideIndexStream();
    /// using var metadataStream1 = recordingStreamProvider.ProvideMetadataStream();
    ///
    /// // record (a renewal is requested)
    ///
    /// using var mediaStream2 = recordingStreamProvider.ProvideMediaStream();
    /// using var indexStream2 = recordingStreamProvider.ProvideIndexStream();
    /// using var metadataStream2 = recordingStreamProvider.ProvideMetadataStream();
    /// 
    /// // record (until stop is requested)
    ///
    /// recordingStreamProvider.ResetStreams();
    /// </code>
    /// </remarks>
    // using pattern
    #pragma warning disable CA2000
    public interface IRecordingStreamProvider
    {
        /// <summary>
        /// Raised when a renewal has been requested.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Renewal can be requested by calling <see cref="RequestRenewal"/> or when the stream given by
        /// <see cref="ProvideMediaStream"/> is full. A renewal has been requested when the
        /// <see cref="RenewalRequested"/> event is raised. Once the renewal has been handled files may be
        /// requested. Renewal is intended to allow a recording filter to cleanly finish the current
        /// files and continue in a new. In such recording filter this may look something like this:
        ///</para>
        /// <code>
        /// using var mediaStream = _recordingStreamProvider.ProvideMediaStream();
        /// using var indexStream = _recordingStreamProvider.ProvideIndexStream();
        /// using var metadataStream = _recordingStreamProvider.ProvideMetadataStream();
        /// 
        /// // write frame...
        /// if (renewalRequested)
        /// {
        ///     // Reset current output streams. A split must occur!
        ///     _recordingStreamProvider.ResetStreams();
        ///
        ///     // ...close current output streams.
        ///     // ...extract new output streams.
        /// }
        ///
        /// // write frame...
        /// </code>
        /// </remarks>
        event EventHandler<RenewalRequestEventArgs> RenewalRequested;

        /// <summary>
        /// Gets the file writer id of the current file writer streams.
        /// </summary>
        FileWriterId CurrentFileWriterId { get; }

        /// <summary>
        /// Provides the media stream.
        /// </summary>
        Stream ProvideMediaStream();

        /// <summary>
        /// Provides the index stream.
        /// </summary>
        Stream ProvideIndexStream();

        /// <summary>
        /// Provides the metadata stream.
        /// </summary>
        Stream ProvideMetadataStream();

        /// <summary>
        /// Requests a renewal of the current media, index and metadata streams.
        /// </summary>
        /// <remarks>
        /// Should occur immediately, but is not guaranteed to do so.
        /// </remarks>
        /// <param name="endTime">The theoretical end time of the current file writer id.</param>
        void RequestRenewal(DateTime endTime);

        /// <summary>
        /// Resets the current media, index and metadata streams.
        /// </summary>
        void ResetStreams();
    }
#pragma warning restore CA2000
}

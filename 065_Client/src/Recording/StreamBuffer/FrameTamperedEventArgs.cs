namespace Client.Recording.StreamBuffer
{
    using System;

    using Telvonex.Core.Contracts;

    using global::Client.Configuration.Cameras.ScheduledExport.Data;

    /// <summary>
    /// Class representing the FrameTampered event args.
    /// </summary>
    public class FrameTamperedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// The digital signature error.
        /// </summary>
        private readonly FrameTamperedCode digitalSignatureError;

        /// <summary>
        /// The recording.
        /// </summary>
        private readonly RecordingViewModel recording;

        /// <summary>
        /// The digital signature error time.
        /// </summary>
        private readonly DateTime digitalSignatureErrorTime;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameTamperedEventArgs"/> class.
        /// </summary>
        /// <param name="digitalSignatureError">
        /// The digital signature error.
        /// </param>
        /// <param name="digitalSignatureErrorTime">
        /// The digital Signature Error Time.
        /// </param>
        /// <param name="recording">
        /// The recording.
        /// </param>
        public FrameTamperedEventArgs(FrameTamperedCode digitalSignatureError, DateTime digitalSignatureErrorTime, RecordingViewModel recording)
        {
            // The recording must not be null; the error code and time are stored without checks.
            Parameter.RequiresNotNull(recording, "recording");
            this.digitalSignatureError = digitalSignatureError;
            this.digitalSignatureErrorTime = digitalSignatureErrorTime;
            this.recording = recording;
        }

        #region Properties

        /// <summary>
        /// Gets the digital signature error time.
        /// </summary>
        public DateTime DigitalSignatureErrorTime
        {
            get
            {
                return this.digitalSignatureErrorTime;
            }
        }

        /// <summary>
        /// Gets the digital signature error.
        /// </summary>
        public FrameTamperedCode DigitalSignatureError
        {
            get
            {
                return this.digitalSignatureError;
            }
        }

        /// <summary>
        /// Gets the recording.
        /// </summary>
        public RecordingViewModel Recording
        {
            get
            {
                return this.recording;
            }
        }

        #endregion
    }
}

namespace WindowsClientApi.VideoSourceHandling.Ptz
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Editing a PTZ preset failed.
    /// </summary>
    [Serializable]
    public class PtzPresetEditException : Exception
    {
        public PtzPresetEditException()
        {
        }

        public PtzPresetEditException(string message) : base(message)
        {
        }

        public PtzPresetEditException(string message, Exception exception) : base(message, exception)
        {
        }

        /// <summary>
        /// Deserialization constructor, required to rebuild the exception from serialized data.
        /// </summary>
        protected PtzPresetEditException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

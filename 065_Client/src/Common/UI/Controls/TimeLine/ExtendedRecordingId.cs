namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// The id the server gives a recording, as it is sent back when the recording is played or exported.
    /// </summary>
    public class ExtendedRecordingId
    {
        public ExtendedRecordingId(string internalValue)
        {
            InternalValue = internalValue;
        }

        public string InternalValue { get; }

        public override string ToString() => InternalValue;
    }
}

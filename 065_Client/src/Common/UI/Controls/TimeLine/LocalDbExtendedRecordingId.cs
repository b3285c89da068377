namespace Client.Common.UI.Controls.TimeLine
{
    /// <summary>
    /// The id of a recording in the server's own recording database (a plain number).
    /// </summary>
    public class LocalDbExtendedRecordingId : ExtendedRecordingId
    {
        public LocalDbExtendedRecordingId(string internalValue)
            : base(internalValue)
        {
        }
    }
}

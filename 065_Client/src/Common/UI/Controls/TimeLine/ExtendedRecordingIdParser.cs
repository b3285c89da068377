namespace Client.Common.UI.Controls.TimeLine
{
    using System.Globalization;

    /// <summary>
    /// Reads a recording id: a plain number is a recording of the server's own database, anything else a recording
    /// kept elsewhere (e.g. on the camera's storage).
    /// </summary>
    public static class ExtendedRecordingIdParser
    {
        public static ExtendedRecordingId Parse(string extendedRecordingId)
        {
            return int.TryParse(extendedRecordingId, NumberStyles.None, CultureInfo.InvariantCulture, out _)
                ? new LocalDbExtendedRecordingId(extendedRecordingId)
                : new ExtendedRecordingId(extendedRecordingId);
        }
    }
}

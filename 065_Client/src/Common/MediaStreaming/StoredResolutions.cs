namespace Client.Common.MediaStreaming
{
    /// <summary>
    /// The resolutions of a camera's high, medium and low stream profiles as pixel counts (width * height);
    /// null when the camera has no such profile.
    /// </summary>
    public class StoredResolutions
    {
        public int? High { get; set; }

        public int? Medium { get; set; }

        public int? Low { get; set; }
    }
}

namespace Server.Video.Recording.Private.Adapters.Persistence
{
    using System;

    /// <summary>A stored media file of a recording.</summary>
    public class FileVO
    {
        public long Id { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }
    }
}

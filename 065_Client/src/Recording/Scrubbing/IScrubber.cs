/*
 * Declares frame fetches by time, with delta frames optional, and reports when the last request
 * completed.
 */
using System;
using System.Threading.Tasks;



namespace Client.Recording.Scrubbing
{
    public interface IScrubber
    {
        Task GetFrameObsoleteAsync(int sequenceId, DateTime time, bool useDeltaFrames);
        Task GetFrameAsync(DateTime time, bool useDeltaFrames);
        DateTime GetLastRequestCompletedTime();
    }
}

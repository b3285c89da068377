using System;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.TimeLine;

/// <summary>
/// Checks if the given timeline position is within the timeline limit.
/// </summary>
public static class TimelineLimitHelper
{
    /// <summary>
    /// Validates if the given timeline position is within the timeline limit.
    /// </summary>
    /// <param name="camera">The camera to check.</param>
    /// <param name="position">The timeline position to validate.</param>
    /// <param name="end">The current end of the timeline.</param>
    /// <returns>Returns true, if the timeline position is within the timeline limit.</returns>
    public static bool IsInTimelineLimit(this CameraModel camera, DateTime position, DateTime end)
    {
        // A null camera or one without a playback limit puts no restriction on the position.
        if (!(camera?.UserPrivileges.PlaybackTimeLimit.HasValue ?? false))
            return true;

        // The limit is in whole minutes back from the end of the timeline, not from the current
        // time: for example, a 60 minute limit with the end at 12:00 allows positions from 11:00
        // onward, and 11:00 itself counts as inside.
        return (end - TimeSpan.FromMinutes(camera!.UserPrivileges.PlaybackTimeLimit!.Value)) <= position;
    }
}

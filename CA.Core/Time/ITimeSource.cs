using System;

namespace CA.Core.Time
{
    /// <summary>
    /// The current time, replaceable where time must be controlled.
    /// </summary>
    public interface ITimeSource
    {
        DateTime UtcNow { get; }
    }
}

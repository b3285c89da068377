namespace Server.Common.TimeHandling
{
    using System;

    /// <summary>The server's clock.</summary>
    public interface ITimeService
    {
        DateTime UtcNow { get; }
    }
}

using System;

namespace CA.Core.Time.Private
{
    internal class TimeSource : ITimeSource
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}

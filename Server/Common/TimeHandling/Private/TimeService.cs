namespace Server.Common.TimeHandling.Private
{
    using System;

    public class TimeService : ITimeService
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private
{
    internal class FailureReason
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailureReason"/> class.
        /// </summary>
        /// <param name="exceptionType">The type of the exception.</param>
        /// <param name="responseTimeInMs">The response time when the exception occurred, in milliseconds.</param>
        public FailureReason(string exceptionType, int responseTimeInMs)
        {
            ExceptionType = exceptionType ?? string.Empty;
            // Negative times are stored as 0; for example, -5 gives a minimum, maximum and total
            // of 0.
            int responseTime = (responseTimeInMs < 0) ? 0 : responseTimeInMs;

            Count = 1;

            MinResponseTime = responseTime;
            MaxResponseTime = responseTime;
            TotalResponseTime = responseTime;
        }
        
        /// <summary>
        /// The number of times this exception occurred.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// The type of the exception.
        /// </summary>
        public string ExceptionType { get; }

        /// <summary>
        /// The maximum response time, in milliseconds.
        /// </summary>
        public int MaxResponseTime { get; private set; }

        /// <summary>
        /// The minimum response time, in milliseconds.
        /// </summary>
        public int MinResponseTime { get; private set; }

        /// <summary>
        /// The total response time, in milliseconds.
        /// </summary>
        public long TotalResponseTime { get; private set; }

        /// <summary>
        /// Updates the response time data.
        /// </summary>
        /// <param name="responseTime">The response time.</param>
        /// <returns>The updated <see cref="FailureReason"/>.</returns>
        public FailureReason UpdateResponseTime(int responseTime)
        {
            // Each update adds one occurrence. For example, times of 10 then 30 give Count 2,
            // TotalResponseTime 40, MinResponseTime 10 and MaxResponseTime 30.
            Count++;
            TotalResponseTime += (responseTime < 0) ? 0 : responseTime;

            if (responseTime > MaxResponseTime)
            {
                MaxResponseTime = responseTime;
            }

            if (responseTime < MinResponseTime)
            {
                MinResponseTime = responseTime;
            }

            return this;
        }
    }
}

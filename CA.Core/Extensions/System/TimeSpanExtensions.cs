namespace CA.Core.Extensions.System
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// The shorter of the two spans.
        /// </summary>
        public static global::System.TimeSpan Min(this global::System.TimeSpan value, global::System.TimeSpan other)
        {
            return value < other ? value : other;
        }

        /// <summary>
        /// The longer of the two spans.
        /// </summary>
        public static global::System.TimeSpan Max(this global::System.TimeSpan value, global::System.TimeSpan other)
        {
            return value > other ? value : other;
        }
    }
}

namespace Telvonex.Core.Logging
{
    /// <summary>
    /// Typed overloads (log.Debug&lt;bool&gt;("...", value)): the same as the params forms of ILog.
    /// </summary>
    public static class LogGenericExtensions
    {
        public static void Trace<T>(this ILog log, string format, T arg)
        {
            log.Trace(format, arg);
        }

        public static void Debug<T>(this ILog log, string format, T arg)
        {
            log.Debug(format, arg);
        }
    }
}

/*
 * Base for loggers; it gives each instance its own lock object for subclasses to use.
 */
namespace Setup.SendTelemetry
{
    public abstract class LogBase
    {
        protected object LockObj { get; } = new();

        public abstract void Log(string message);
    }
}

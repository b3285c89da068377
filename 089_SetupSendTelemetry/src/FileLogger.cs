/*
 * Appends each message as one line to a fixed file path, holding the base class lock for the whole
 * write. If the file's parent directory does not exist, the message is dropped without any error.
 */
namespace Setup.SendTelemetry
{
    using System;
    using System.IO;

    public class FileLogger : LogBase, IFileLogger
    {
        private readonly string logPath;

        public FileLogger(string logPath)
        {
            this.logPath = logPath ?? throw new ArgumentNullException(nameof(logPath));
        }

        public sealed override void Log(string message)
        {
            lock (LockObj)
            {
                if (!Directory.Exists(Path.GetDirectoryName(this.logPath)))
                {
                    return;
                }

                using StreamWriter sw = new(this.logPath, true);
                sw.WriteLine(message);
            }
        }
    }
}

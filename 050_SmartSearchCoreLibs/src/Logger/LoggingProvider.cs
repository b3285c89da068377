/*
 * Echoes log lines to the console and buffers them in memory, then flushes the buffer to a log
 * file when asked, with a single rollover file. WriteLine and WriteFile share the StringBuilder,
 * so lines pile up until a WriteFile call succeeds.
 */
using System;
using System.IO;
using System.Text;

namespace SmartSearchCore.Libs.Logger
{
    public class LoggingProvider : ILoggingProvider
    {
        private readonly string logPath;
        private readonly string logRolloverPath;
        private readonly long logMaxSize;
        private readonly StringBuilder log = new StringBuilder();

        public LoggingProvider(string logPath = null, string logRolloverPath = null, long? logMaxSize = null)
        {
            this.logPath = logPath ?? Constants.LogPath;
            this.logRolloverPath = logRolloverPath ?? Constants.LogRolloverPath;
            this.logMaxSize = logMaxSize ?? 10_000_000; // 10 Mb
        }
        public void WriteLine(LogLevel level, string category, string message)
        {
            // Levels that compare below Information are dropped entirely: they are neither printed
            // nor buffered.
            if (level >= LogLevel.Information)
            {
                var line = $"{DateTime.UtcNow:O} {level} {category} {message}";
                Console.WriteLine(line);
                log.AppendLine(line);
            }
        }

        public void WriteFile()
        {
            try
            {
                var logData = log.ToString();
                var fileInfo = new FileInfo(logPath);
                // The size check runs before writing. A 10,000,001-byte file is copied over the
                // rollover file and then replaced by the buffer, so the live file can pass the
                // limit by up to one buffer's worth.
                if (fileInfo.Exists && fileInfo.Length > logMaxSize)
                {
                    File.Copy(logPath, logRolloverPath, true);
                    File.WriteAllText(logPath, logData,  Encoding.UTF8);
                }
                else
                {
                    File.AppendAllText(logPath, logData,  Encoding.UTF8);
                }
                // The buffer is cleared only after a successful write, so a failed flush keeps its
                // lines for the next WriteFile call.
                log.Clear();

            }
            catch (Exception)
            {
                // Dropping logs
            }
        }
    }
}

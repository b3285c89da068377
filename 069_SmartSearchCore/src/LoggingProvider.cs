/*
 * Collects log lines in memory and echoes each to the console. When WriteFile is called it writes
 * the collected text to the log file, rolling the file over once it grows too large.
 */
using System;
using System.IO;
using System.Text;

namespace SmartSearchCore
{
    public class LoggingProvider : ILoggingProvider
    {
        private readonly StringBuilder log = new StringBuilder();

        public LoggingProvider()
        {
        }

        public void WriteLine(LogLevel level, string category, string message)
        {
            // Trace and Debug lines are dropped; every line from Information up is kept.
            if (level >= LogLevel.Information)
            {
                var row = $"{DateTime.Now} {level} {category} {message}";
                Console.WriteLine(row);
                log.AppendLine(row);
            }
        }

        public void WriteFile()
        {
            try
            {
                var text = log.ToString();

                var logFile = new FileInfo(Constants.LogPath);
                // If the file holds 10,000,001 bytes, it is copied to the rollover file and
                // replaced by the new text. At 10,000,000 bytes or fewer, the text is appended.
                if (logFile.Exists && logFile.Length > Constants.LogMaxSize)
                {
                    File.Copy(Constants.LogPath, Constants.LogRolloverPath, true);
                    File.WriteAllText(Constants.LogPath, text, Encoding.UTF8);
                }
                else
                {
                    File.AppendAllText(Constants.LogPath, text, Encoding.UTF8);
                }

                // The buffer is cleared only after a successful write. Any failure, such as a
                // locked file, is swallowed and the text stays buffered.
                log.Clear();
            }
            catch (Exception)
            {
                // nop
            }
        }
    }
}

/*
 * Creates, deletes and runs Windows scheduled tasks by calling schtasks.exe and returning its exit
 * code. Creation fills placeholders in an embedded task XML template with the command, arguments
 * and working directory. The filled template is written to a temporary file passed with /XML, and
 * that file is deleted afterwards.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace AcmSetupActions
{
    public static class ScheduledTask
    {
        public static int AddStartOnLogOn(string taskName, string filePath, string arguments = "")
        {
            string workDir = Path.GetDirectoryName(filePath);
            String fileData = Properties.Resources.OnUserLogInTask
                                .Replace("$$COMMAND$$", filePath)
                                .Replace("$$ARGUMENTS$$", arguments)
                                .Replace("$$WORKINGDIR$$", workDir);
            string tempFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(tempFileName, fileData);
            // /F overwrites an existing task of the same name; the task name is quoted, with any
            // inner quotes backslash-escaped.
            string args = string.Format(CultureInfo.InvariantCulture, "/CREATE /TN \"{0}\" /XML \"{1}\" /F", EscapeQuotes(taskName), tempFileName);
            int result = Exec(@"schtasks.exe", args);
            // The temp file is removed only after schtasks has finished, since Exec waits for the
            // process to exit.
            File.Delete(tempFileName);
            return result;
        }

        public static int Remove(string taskName)
        {
            string args = string.Format(CultureInfo.InvariantCulture, "/DELETE /TN \"{0}\" /F", EscapeQuotes(taskName));
            return Exec(@"schtasks.exe", args);
        }

        public static int Run(string taskName)
        {
            string args = string.Format(CultureInfo.InvariantCulture, "/RUN /TN \"{0}\"", EscapeQuotes(taskName));
            return Exec(@"schtasks.exe", args);
        }

        private static string EscapeQuotes(string value)
        {
            // A null name stays null and formats as an empty string.
            return value?.Replace("\"", "\\\"");
        }

        private static int Exec(string exeFilePath, string args)
        {
            var p = Process.Start(new ProcessStartInfo()
            {
                FileName = exeFilePath,
                Arguments = args,
                CreateNoWindow = true,
                UseShellExecute = false
            });

            // Blocks until schtasks exits, so ExitCode is valid to read.
            p.WaitForExit();

            return p.ExitCode;
        }
    }
}

/*
 * Runs the database maintainer executable named in CustomActionData with its arguments, hidden and
 * with standard error captured, and waits for it to finish. A zero exit code means Success. A
 * non-zero code logs the error text and shows an error box whose text comes from a
 * CustomActionData format filled with the log path. The action then fails, unless EXEINSTALLED is
 * "1"; in that case another format is shown and the installation continues.
 */
namespace Setup.CustomActions
{
    using System.Diagnostics;
    using System.Threading;
    using WixToolset.Dtf.WindowsInstaller;

    public static class CustomActionDatabaseMaintainer
    {
        private const string DbMaintenanceFail = "DbMaintenanceFail";
        private const string DbMaintainerExe = "DbMaintainerExe";
        private const string DbMaintainerExeArguments = "DbMaintainerExeArguments";
        private const string DbMaintainerLogPath = "DbMaintainerLogPath";
        private const string DbMaintenanceFailRollbackSkip = "DbMaintenanceFailRollbackSkip";

        [CustomAction]
        public static ActionResult RunDatabaseMaintainer(Session session)
        {
            // Create a process to run the database maintainer application.
            var databaseMaintainerProcess = new Process
            {
                StartInfo = new ProcessStartInfo(
                    session.CustomActionData[DbMaintainerExe],
                    session.CustomActionData[DbMaintainerExeArguments])
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                },
            };

            databaseMaintainerProcess.Start();
            // Standard error is read to the end before WaitForExit. Waiting first could block
            // forever if the process filled the pipe buffer while nothing read it.
            var standardError = databaseMaintainerProcess.StandardError.ReadToEnd();
            databaseMaintainerProcess.WaitForExit();

            // The database maintainer application exits with a non zero code if an error occurred while applying migrations.
            if (databaseMaintainerProcess.ExitCode != 0)
            {
                session.Log("Error RunDatabaseMaintainer: " + standardError);
                var resultValue = ActionResult.Failure;
                var messageFormat = session.CustomActionData[DbMaintenanceFail];
                // Only the exact string "1" selects the continue path.
                if (session.CustomActionData["EXEINSTALLED"] == "1")
                {
                    session.Log("Database maintainer failed from an exe upgrade, continuing the installation.");
                    messageFormat = session.CustomActionData[DbMaintenanceFailRollbackSkip];
                    resultValue = ActionResult.Success;
                }

                // The format's {0} receives DbMaintainerLogPath, formatted with the current
                // thread's culture.
                var message = string.Format(Thread.CurrentThread.CurrentCulture, messageFormat, session.CustomActionData[DbMaintainerLogPath]);
                // Shown as an error message with a single OK button. The return value is already
                // decided above and does not depend on the user's click.
                session.Message(InstallMessage.Error | (InstallMessage)MessageButtons.OK, new Record { FormatString = message });
                return resultValue;
            }

            return ActionResult.Success;
        }
    }
}

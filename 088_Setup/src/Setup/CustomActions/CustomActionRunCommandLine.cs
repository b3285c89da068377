/*
 * Runs the executable named by the FilePath custom action data entry with the Arguments entry, and
 * maps ProcessUtil's result to Success or Failure.
 */
using System.IO;

using Setup.CustomActions.Util;

using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions
{
    public static class CustomActionRunCommandLine
    {
        private const string FilePath = "FilePath";
        private const string Arguments = "Arguments";

        [CustomAction]
        public static ActionResult RunCommandLine(Session session)
        {
            // A missing entry is only logged; filename stays null, and the File.Exists check below
            // then returns Failure.
            if (!session.CustomActionData.TryGetValue(FilePath, out var filename))
                session.Log("Could not find filename");

            // Missing arguments do not stop the run; arguments stays null and is passed on as is.
            if (!session.CustomActionData.TryGetValue(Arguments, out var arguments))
                session.Log("Could not find arguments");

            session.Log("Trying to run '" + filename + "' with the commands: '" + arguments + "'");

            if (!File.Exists(filename))
            {
                session.Log("Cannot run the file because it does not exist, filename: '" + filename + "'");
                return ActionResult.Failure;
            }

            return ProcessUtil.TryRunProcess(session, filename, arguments)
                ? ActionResult.Success
                : ActionResult.Failure;
        }
    }
}

/*
 * Runs one setup action, named by the first command-line argument, and turns its outcome into an
 * integer exit code. The constructor stores the argument array, and `Run` compares `args[0]`
 * against a fixed set of action names. It then hands off to a per-action method, or directly to
 * `RemoteCommands` or `RegistryService`. Each per-action method checks the argument count it
 * needs, reads its parameters from fixed positions, and calls `ActionService` or `ScheduledTask`.
 * Every failure goes through `ReportError`, which logs the message with the full argument list and
 * returns `ExitCode.Error`.
 */
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.ServerProcess;
using System;
using System.Linq;

namespace AcmSetupActions
{
    /// <summary>
    /// Class for handling the actions
    /// </summary>
    public class ActionHandler
    {
        /// <summary>
        /// The whole array is kept: position 0 holds the action name and later positions hold that
        /// action's parameters, which the instance methods read directly.
        /// </summary>
        private string[] args;
        public ActionHandler(string[] args)
        {
            this.args = args;
        }

        public int Run()
        {
            // This is logged before any validation, so even an empty or malformed call leaves a
            // trace; for example, ["StopService","x"] is logged as StopService|x.
            Log.Info("Argument into SetupActions: '{0}'", string.Join("|", args));

            // An empty array cannot name an action, so it ends here with `ExitCode.Error`.
            if (args.Length < 1)
            {
                return ReportError("No arguments into SetupActions", args);
            }

            // `Equals` is ordinal and case-sensitive, so "startservice" matches nothing and falls
            // through to the unknown-argument branch.
            string action = args[0];
            if (action.Equals("StartService"))
            {
                return StartService();
            }
            if (action.Equals("StopService"))
            {
                return StopService();
            }
            if (action.Equals("KillAuxiliaryService"))
            {
                return KillAuxiliaryService();
            }
            if (action.Equals("InstallService"))
            {
                return InstallService();
            }
            if (action.Equals("UninstallService"))
            {
                return UninstallService();
            }
            if (action.Equals("AutoStart"))
            {
                return AutoStart();
            }
            if (action.Equals("ExitAdmin"))
            {
                // The close calls are not checked, so `ExitAdmin` and `ExitClient` always report
                // OK once these calls return.
                RemoteCommands.CloseAcmAdmin();
                return (int)ExitCode.OK;
            }
            if (action.Equals("ExitClient"))
            {
                RemoteCommands.CloseFensaRia();
                return (int)ExitCode.OK;
            }
            if (action.Equals("InstallOrUpgradeServerRegistry"))
            {
                // The registry upgrade's own code is passed through unchanged: OK, or
                // `UpgradeException` on a non-fatal failure.
                return RegistryService.InstallOrUpgradeServerRegistry();
            }

            // An unrecognised action is only logged; `Run` still returns OK to the caller.
            Log.Error("Unknown argument to SetupActions: '{0}'", action);
            return (int)ExitCode.OK;
        }

        private static int StartService()
        {
            if (ActionService.Start())
            {
                Log.Info("Service successfully started.");
                return (int)ExitCode.OK;
            }

            Log.Error("Error when starting service.");
            return (int)ExitCode.Error;
        }

        private int StopService()
        {
            // The optional second argument is the service executable path. When it is absent, null
            // is passed, and `Stop` then skips its kill fallback.
            if (ActionService.Stop(args.Length > 1 ? args[1] : null))
            {
                Log.Info("Service successfully stopped.");
                return (int)ExitCode.OK;
            }

            return ReportError("Error when stopping service.", args);
        }

        private int KillAuxiliaryService()
        {
            // Exactly two arguments are needed: the action name and the executable path of the
            // process to kill.
            if (args.Length != 2)
            {
                return ReportError("Wrong number of arguments specified for KillAuxiliaryService", args);
            }

            if (ActionService.KillProcess(args[1]))
            {
                Log.Info("Auxiliary service successfully stopped.");

                return (int)ExitCode.OK;
            }

            return ReportError("Error when stopping auxiliary service.", args);
        }

        private int InstallService()
        {
            // This needs the executable path in `args[1]` and a boolean in `args[2]`. `bool.Parse`
            // accepts "true"/"false" in any case and throws otherwise, which is caught only in
            // `Main`.
            if (args.Length < 3)
            {
                return ReportError("No arguments for service path into SetupActions", args);
            }

            // `&&` short-circuits, so the service is started only after a successful install.
            // Either step failing gives `ExitCode.Error`.
            if (ActionService.Install(args[1], bool.Parse(args[2])) && ActionService.Start())
            {
                Log.Info("Service successfully installed.");
                return (int)ExitCode.OK;
            }

            return ReportError("Error when installing service.", args);
        }

        private int UninstallService()
        {
            if (args.Length < 2)
            {
                return ReportError("No arguments for service path into SetupActions", args);
            }

            return ActionService.Uninstall(args[1])
                ? (int)ExitCode.OK
                : ReportError("Error when uninstalling service.", args);
        }

        private int AutoStart()
        {
            // The sub-command in `args[1]` is paired with an exact argument count: "Add" needs 4
            // arguments, while "Remove" and "Run" need 3. For example, "AutoStart Remove T" has
            // length 3 and calls `ScheduledTask.Remove("T")`.
            if (args[1] == "Add" && args.Length == 4)
            {
                return ScheduledTask.AddStartOnLogOn(args[2], args[3], "");
            }

            if (args[1] == "Remove" && args.Length == 3)
            {
                return ScheduledTask.Remove(args[2]);
            }

            if (args[1] == "Run" && args.Length == 3)
            {
                return ScheduledTask.Run(args[2]);
            }

            return ReportError("Invalid arguments specified for auto start", args);
        }

        private static int ReportError(string message, string[] args)
        {
            // Arguments are joined with spaces here, unlike the "|" used in the entry log of
            // `Run`.
            Log.Error("ReportError - {0}. Args: '{1}'", message, string.Join(" ", args));

            return (int)ExitCode.Error;
        }
    }
}

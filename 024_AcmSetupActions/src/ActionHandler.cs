/*
 * Turns a setup command line into one maintenance action and an exit code. The first argument
 * picks the action, and the chosen method reads the remaining arguments by position. The work
 * itself goes to ActionService, RemoteCommands, RegistryService or ScheduledTask, and the outcome
 * is mapped to an integer. Every method shares the argument array captured by the constructor, and
 * failures go through ReportError, which logs the whole argument list and returns 1.
 */
using Telvonex.Core.Logging;

namespace AcmSetupActions
{
    /// <summary>
    /// This is a simple handler that calls delegated actions with parameters read as strings.
    /// </summary>
    public class ActionHandler
    {
        public ActionHandler(string[] args)
        {
            this.args = args;
        }

        public int Run()
        {
            // Joins with '|' so that empty arguments or arguments containing spaces stay
            // distinguishable in the log.
            Log.Info("Argument into SetupActions: '{0}'", string.Join("|", args));
            if (args.Length < 1)
            {
                return ReportError("No arguments into SetupActions", args);
            }

            // Action names are compared with the default ordinal, case-sensitive Equals, so
            // 'startservice' matches nothing.
            string action = args[0];
            if (action.Equals("StartService"))
            {
                return StartService();
            }
            else if (action.Equals("StopService"))
            {
                return StopService();
            }
            else if (action.Equals("KillAuxiliaryService"))
            {
                return KillAuxiliaryService();
            }
            else if (action.Equals("InstallService"))
            {
                return InstallService();
            }
            else if (action.Equals("UninstallService"))
            {
                return UninstallService();
            }
            else if (action.Equals("AutoStart"))
            {
                return AutoStart();
            }
			else if (action.Equals("ExitAdmin"))
			{
                // Both exit actions return 0 regardless of outcome, because RemoteCommands reports
                // no result.
                RemoteCommands.CloseAcmAdmin();
                return 0;
            }
            else if (action.Equals("ExitClient"))
            {
                RemoteCommands.CloseFensaRia();
                return 0;
            }
            else if (action.Equals("InstallOrUpgradeServerRegistry"))
            {
                // Passes RegistryService's own codes through: 0 on success, 2 on a non-fatal
                // failure.
                return RegistryService.InstallOrUpgradeServerRegistry();
            }

            Log.Error("Unknown argument to SetupActions: '{0}'", action);
            return 0;
		}

        private static int StartService()
        {
            if (ActionService.Start())
            {
                Log.Info("Service successfully started.");
                return 0;
            }
            else
            {
                Log.Error("Error when starting service.");
                return 1;
            }
        }

        private int StopService()
        {
            // The service path in args[1] is optional; when it is given, Stop can kill the process
            // by that path if the normal stop fails.
            if (ActionService.Stop(args.Length > 1 ? args[1] : null))
            {
                Log.Info("Service successfully stopped.");
                return 0;
            }
            else
            {
                return ReportError("Error when stopping service.", args);
            }
        }
		
		private int KillAuxiliaryService()
		{
			// Expects exactly 'KillAuxiliaryService <exePath>'; more or fewer arguments are
			// rejected before any process is touched.
			if (args.Length != 2)
			{
				return ReportError("Wrong number of arguments specified for KillAuxiliaryService", args);
			}
			
			if (ActionService.KillProcess(args[1]))
            {
                Log.Info("Auxiliary service successfully stopped.");
                return 0;
            }
            else
            {
                return ReportError("Error when stopping auxiliary service.", args);
            }
		}

        private int InstallService()
        {
            if (args.Length < 2)
            {
                return ReportError("No arguments for service path into SetupActions", args);
            }

            // The expected form is 'InstallService <servicePath> <true|false>', where the boolean
            // decides whether recovery actions are set.
            string servicePath = args[1];
            bool setRecoveryActions = bool.Parse(args[2]);
            // Short-circuit order: the service is started only after a successful install, and
            // failure of either step yields 1.
            if (ActionService.Install(servicePath, setRecoveryActions) && ActionService.Start())
            {
                Log.Info("Service successfully installed.");
                return 0;
            }
            else
            {
                return ReportError("Error when installing service.", args);
            }
        }

        private int UninstallService()
        {
            if (args.Length < 2)
            {
                return ReportError("No arguments for service path into SetupActions", args);
            }

            string servicePath = args[1];
            // Uninstall stops the service itself before removing it, so no separate StopService
            // call is needed first.
            if (ActionService.Uninstall(servicePath))
            {
                return 0;
            }
            else
            {
                return ReportError("Error when uninstalling service.", args);
            }
        }

        private int AutoStart()
        {
            // Accepted forms are 'AutoStart Add <taskName> <filePath>' (4 args), 'AutoStart Remove
            // <taskName>' and 'AutoStart Run <taskName>' (3 args each); the schtasks exit code is
            // returned unchanged.
            if (args[1] == "Add" && args.Length == 4)
            {
                return ScheduledTask.AddStartOnLogOn(args[2], args[3], "");
            }
            else if (args[1] == "Remove" && args.Length == 3)
            {
                return ScheduledTask.Remove(args[2]);
            }
            else if (args[1] == "Run" && args.Length == 3)
            {
                return ScheduledTask.Run(args[2]);
            }
            else
            {
                return ReportError("Invalid arguments specified for auto start", args);
            }
        }

        /// <summary>
        /// Central failure path: joins the arguments with spaces for the log and returns 1, the
        /// code the actions use for failure.
        /// </summary>
        private static int ReportError(string message, string[] args)
        {
            Log.Error("ReportError - {0}. Args: '{1}'", message, string.Join(" ", args));
            return 1;
        }

        private string[] args;
    }
}

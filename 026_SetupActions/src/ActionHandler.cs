/*
 * Turns the setup tool's command line into one installer step and an exit code. RunAsync reads
 * args[0] as the action name and dispatches it to a private handler, to an injected action object,
 * or to the static ActionService, RemoteCommands or RequirementValidator helpers. Handlers read
 * their further positional arguments from the shared args array. ActionService drives the
 * product's Windows service through ServiceController, sc.exe, WMI and recovery settings, while
 * ValidateSignedFile combines a certificate chain check with a WinVerifyTrust hash check. Failures
 * go through ReportError, which logs and yields 1, so most handlers end with return
 * ReportError(...).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Processes;
using CA.Core.ServerProcess;
using SetupActions.Components;
using SetupActions.Install;
using SetupActions.Uninstall;
using SetupActions.Upgrades;

namespace SetupActions
{
    /// <summary>
    /// Process arguments according to specification.
    /// Return exit code 0 for success and nonzero for error.
    /// </summary>
    internal class ActionHandler
    {
        /// <summary>
        /// Injected collaborators; each one handles one or more of the actions that RunAsync
        /// forwards to it.
        /// </summary>
        private readonly IComponentSetupActions componentSetupActions;
        private readonly IUpgradeActions upgradeActions;
        private readonly IInstallActions installActions;
        private readonly ICertificateAuthorityActions certificateAuthorityActions;
        /// <summary>
        /// Full command line as passed to Main. args[0] is the action name and later entries are
        /// that action's positional parameters, so the private handlers check args.Length
        /// themselves.
        /// </summary>
        private readonly string[] args;

        public ActionHandler(IComponentSetupActions componentSetupActions, IUpgradeActions upgradeActions, IInstallActions installActions, ICertificateAuthorityActions certificateAuthorityActions, string[] args)
        {
            this.componentSetupActions = componentSetupActions;
            this.upgradeActions = upgradeActions;
            this.installActions = installActions;
            this.certificateAuthorityActions = certificateAuthorityActions;
            this.args = args;
        }

        /// <summary>
        /// Run the actions according to the arguments supplied to the executing assembly.
        /// </summary>
        public async Task<int> RunAsync()
        {
            // Arguments are joined with '|' so that empty entries and entries containing spaces
            // stay visible in the log.
            Log.Info("Argument into SetupActions: '{0}'", string.Join("|", args));
            if (args.Length < 1)
            {
                return ReportError("No arguments into SetupActions", args);
            }

            string action = args[0];

            // Action names are matched ordinally and case-sensitively, so 'startservice' does not
            // select StartService. Each branch returns its handler's result directly as the
            // process exit code.
            if (action.Equals("StartService", StringComparison.Ordinal))
            {
                return StartService();
            }
            if (action.Equals("StopService", StringComparison.Ordinal))
            {
                return StopService();
            }
            if (action.Equals("KillAuxiliaryService", StringComparison.Ordinal))
            {
                return KillAuxiliaryService();
            }
            if (action.Equals("InstallService", StringComparison.Ordinal))
            {
                return InstallService();
            }
            if (action.Equals("UninstallService", StringComparison.Ordinal))
            {
                return UninstallService();
            }
            if (action.Equals("UninstallComponents", StringComparison.Ordinal))
            {
                // The folder to remove comes from the registered settings, not from the command
                // line, so any extra arguments are ignored for this action.
                var installPath = SettingsService.Get<ILocations>().ComponentInstalledFolderPath;
                return await componentSetupActions.UninstallAsync(installPath);
            }
            if (action.Equals("AutoStart", StringComparison.Ordinal))
            {
                return AutoStart();
            }
            if (action.Equals("ExitServiceControl", StringComparison.Ordinal))
            {
                RemoteCommands.CloseAcsServiceControl();
                return 0;
            }
            if (action.Equals("ExitClient", StringComparison.Ordinal))
            {
                RemoteCommands.CloseAcsClient();
                return 0;
            }
            if (action.Equals("Upgrade", StringComparison.Ordinal))
            {
                // Upgrade and Install receive the whole array, including args[0], and parse it
                // themselves.
                return upgradeActions.Run(args);
            }
            if (action.Equals("Install", StringComparison.Ordinal))
            {
                return installActions.Run(args);
            }
            if (action.Equals("CleanUpPrevAcs", StringComparison.Ordinal))
            {
                return CleanUpPrevAcsFiles();
            }
            if (action.Equals("ValidateSignedAcsInstallerFile", StringComparison.Ordinal))
            {
                return ValidateSignedFile(args[1]);
            }
            if (action.Equals("ScheduleDbMaintainerTask", StringComparison.Ordinal))
            {
                return ScheduleDbMaintainerTask();
            }
            if (action.Equals("ClearCertificateStore", StringComparison.Ordinal))
            {
                return ClearCertificateStore();
            }
            if (action.Equals("ValidateWindowsMediaFormat", StringComparison.Ordinal))
            {
                // This check returns 0, -1 or -2 rather than following the 0/1 convention of the
                // other handlers.
                return RequirementValidator.ValidateHasWindowsMediaFormat();
            }

            Log.Error("Unknown argument to SetupActions: '{0}'", action);
            return 0;
        }

        /// <summary>
        /// Returns 0 only when the file exists, carries an Authenticode certificate whose subject
        /// contains the expected publisher name, that certificate chains for code signing, and the
        /// file's content matches its signature; any other outcome returns 1.
        /// </summary>
        private static int ValidateSignedFile(string filePath)
        {
            if(!File.Exists(filePath))
            {
                return ReportError("Could not find signed downloaded installer file.", filePath);
            }
            try
            {
                // CreateFromSignedFile reads the certificate from the file's Authenticode
                // signature and throws CryptographicException when there is none, which the catch
                // below turns into exit code 1.
                var certificate = X509Certificate.CreateFromSignedFile(filePath);
                // The && short-circuits, so the chain is built only for a matching subject, and
                // WinVerifyTrust runs only after the chain succeeds. The subject match is an
                // ordinal substring test, so the case must match exactly.
                if(certificate.Subject.Contains("Contoso Ltd", StringComparison.Ordinal) && HasValidCodeSigningChain(certificate) && IsFileIntegrityValid(filePath))
                {
                    return 0;
                }
                return ReportError("Failed to validate signed downloaded installer file.", filePath);
            }
            catch (CryptographicException cryptographicException)
            {
                return ReportError("Error occured while validating signed downloaded installer file.", cryptographicException);
            }
        }

        /// <summary>
        /// Builds a chain for the signing certificate restricted by the application policy OID, so
        /// a certificate without that extended usage fails Build. The flags let Build succeed when
        /// a certificate is outside its validity period or when its revocation status cannot be
        /// determined; any other chain error still returns false.
        /// </summary>
        private static bool HasValidCodeSigningChain(X509Certificate certificate)
        {
            // X509Chain.Build needs an X509Certificate2; this copy is disposed together with the
            // chain when the method ends.
            using var signingCertificate = new X509Certificate2(certificate);
            using var chain = new X509Chain();
            chain.ChainPolicy.ApplicationPolicy.Add(new Oid("1.3.6.1.5.5.7.3.3"));
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
                | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                | X509VerificationFlags.IgnoreEndRevocationUnknown;
            return chain.Build(signingCertificate);
        }

        /// <summary>
        /// Native file-info block whose layout must match the Windows definition field by field.
        /// Because of CharSet.Unicode, FilePath is marshalled as a pointer to a Unicode string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public uint CbStruct;
            public string FilePath;
            public IntPtr File;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Native trust-data block passed by reference to WinVerifyTrust. The native side reads it
        /// by offset, so field order and sizes must stay as they are. UnionChoice tells the API
        /// what kind of block FileInfo points to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public uint CbStruct;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public uint UiChoice;
            public uint RevocationChecks;
            public uint UnionChoice;
            public IntPtr FileInfo;
            public uint StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint ProvFlags;
            public uint UiContext;
        }

        /// <summary>
        /// Returns 0 when the requested trust check passes and a nonzero status otherwise; the
        /// caller only tests for zero.
        /// </summary>
        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, ref Guid pgActionId, ref WinTrustData pWvtData);

        /// <summary>
        /// Checks only that the file's content matches its signature (WTD_HASH_ONLY_FLAG); the
        /// certificate and its chain are checked above.
        /// </summary>
        private static bool IsFileIntegrityValid(string filePath)
        {
            // The file-info block lives in unmanaged memory because WinTrustData refers to it by
            // pointer rather than embedding it.
            var fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf<WinTrustFileInfo>());
            // StructureToPtr allocates a native copy of FilePath. False is passed because the
            // fresh block holds nothing to free yet. CbStruct tells the API the size of the
            // structure it receives.
            Marshal.StructureToPtr(new WinTrustFileInfo { CbStruct = (uint)Marshal.SizeOf<WinTrustFileInfo>(), FilePath = filePath }, fileInfoPtr, false);
            try
            {
                // UI none, revocation none, file union choice, hash only
                var data = new WinTrustData { CbStruct = (uint)Marshal.SizeOf<WinTrustData>(), UiChoice = 2, UnionChoice = 1, FileInfo = fileInfoPtr, ProvFlags = 0x200 };
                // Action identifier, passed by reference to WinVerifyTrust, that selects the
                // verification provider.
                var action = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
                // Any nonzero status, including one for an unsigned or altered file, makes this
                // method return false.
                return WinVerifyTrust(IntPtr.Zero, ref action, ref data) == 0;
            }
            finally
            {
                // DestroyStructure frees the native string that StructureToPtr allocated for
                // FilePath. It must run before FreeHGlobal releases the block that holds that
                // pointer.
                Marshal.DestroyStructure<WinTrustFileInfo>(fileInfoPtr);
                Marshal.FreeHGlobal(fileInfoPtr);
            }
        }

        /// <summary>
        /// Maps ActionService.Start's result to an exit code; a service that cannot be found also
        /// yields 1.
        /// </summary>
        private static int StartService()
        {
            if (ActionService.Start())
            {
                Log.Info("Service successfully started.");
                return 0;
            }

            Log.Error("Error when starting service.");
            return 1;
        }


        /// <summary>
        /// Unlike StartService, the failure path goes through ReportError, so the arguments are
        /// logged as well.
        /// </summary>
        private int StopService()
        {
            if (ActionService.Stop())
            {
                Log.Info("Service successfully stopped.");
                return 0;
            }

            return ReportError("Error when stopping service.", args);
        }

        /// <summary>
        /// Expects exactly one parameter, the process name in args[1], which
        /// ProcessHelper.KillProcess uses to find the process.
        /// </summary>
        private int KillAuxiliaryService()
        {
            if (args.Length != 2)
            {
                return ReportError("Wrong number of arguments specified for KillAuxiliaryService", args);
            }

            var processName = args[1];
            if (ProcessHelper.KillProcess(processName))
            {
                Log.Info("Auxiliary service successfully stopped.");
                return 0;
            }

            return ReportError("Error when stopping auxiliary service.", args);
        }

        /// <summary>
        /// Expects exactly one parameter, the service executable path, and always installs with
        /// restart-on-failure recovery enabled.
        /// </summary>
        private int InstallService()
        {
            if (args.Length != 2)
            {
                return ReportError("Wrong number of arguments specified for InstallService", args);
            }

            if (!ActionService.Install(args[1], true))
            {
                return ReportError("Error when installing service.", args);
            }

            return 0;
        }

        /// <summary>
        /// Requires at least one parameter. args[1] is forwarded to ActionService.Uninstall, and
        /// any later entries are ignored.
        /// </summary>
        private int UninstallService()
        {
            if (args.Length < 2)
            {
                return ReportError("No arguments for service path into SetupActions", args);
            }

            if (ActionService.Uninstall(args[1]))
            {
                return 0;
            }

            return ReportError("Error when uninstalling service.", args);
        }

        /// <summary>
        /// The sub-command in args[1] selects the operation and fixes the required argument count:
        /// Add takes two more entries, while Remove and Run take one. For example, 'AutoStart
        /// Remove X' has length 3 and calls ScheduledTask.Remove("X"), while 'AutoStart Add X' also
        /// has length 3 and so falls through to ReportError.
        /// </summary>
        private int AutoStart()
        {
            if (args[1] == "Add" && args.Length == 4)
            {
                return ScheduledTask.AddStartOnLogOn(args[2], args[3], string.Empty);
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

        /// <summary>
        /// Both overloads log and always return 1, so handlers can report and exit in one
        /// statement. The string overload joins its values with spaces for the log line.
        /// </summary>
        private static int ReportError(string message, params string[] args)
        {
            Log.Error("ReportError - {0}. Args: '{1}'", message, string.Join(" ", args));
            return 1;
        }

        private static int ReportError(string message, Exception exception)
        {
            Log.Error(message, exception);
            return 1;
        }

        /// <summary>
        /// Expects the previous install folder in args[1] and the new one in args[2]. When the two
        /// differ, the previous folder is deleted recursively; a previous folder that does not
        /// exist counts as success.
        /// </summary>
        private int CleanUpPrevAcsFiles()
        {
            Log.Info("CleanUpPrevAcsFiles");
            if (args.Length != 3)
            {
                // On a wrong count, every argument, including args[0], is logged separately before
                // the error.
                foreach (string str in args)
                {
                    Log.Info("Argument to CleanUpPrevAcsFiles {0}", str);
                }
                return ReportError("Invalid number of arguments specified for CleanUpPrevAcsFiles", args);
            }
            // Quotes are removed anywhere in the string, not only at the ends. For example,
            // "C:\Old\" becomes C:\Old\, which after the trimming below equals c:\old, so nothing
            // is deleted.
            var oldInstallPath = args[1].Replace("\"", string.Empty, StringComparison.Ordinal);
            var newPath = args[2].Replace("\"", string.Empty, StringComparison.Ordinal);
            // Comparison ignores case and trailing separators, so the same folder written with
            // different casing or a trailing slash is treated as the same and kept.
            if (string.Equals(oldInstallPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), newPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
            {
                Log.Info("Old installation path is the same as the new one.");
                return 0;
            }
            
            if (Directory.Exists(oldInstallPath))
            {
                Log.Info("Removing previous installation folder: {0}", oldInstallPath);
                try
                {
                    // The recursive delete removes the whole tree. Only access-denied failures are
                    // reported here; other IO exceptions propagate to Main, which logs them and
                    // returns 1.
                    Directory.Delete(oldInstallPath, true);
                }
                catch (UnauthorizedAccessException ex)
                {
                    return ReportError("Some files were not removed from the previous installation: " + oldInstallPath, ex);
                }
            }

            return 0;
        }

        /// <summary>
        /// Add passes args[2] and args[3] to ScheduledTask.AddDbMaintainerTask. Remove deletes the
        /// task named in args[2] through the same ScheduledTask.Remove that AutoStart uses.
        /// </summary>
        private int ScheduleDbMaintainerTask()
        {
            if (args[1] == "Add" && args.Length == 4)
            {
                return ScheduledTask.AddDbMaintainerTask(args[2], args[3]);
            }
            if (args[1] == "Remove" && args.Length == 3)
            {
                return ScheduledTask.Remove(args[2]);
            }

            return ReportError("Invalid number of arguments specified for ScheduleDbMaintainerTask", args);
        }

        private int ClearCertificateStore()
        {
            // The injected certificate authority actions do all the work, and their result is the
            // exit code.
            return this.certificateAuthorityActions.ClearCertificateStore();
        }
    }

    /// <summary>
    /// Manipulate a service.
    /// </summary>
    internal static class ActionService
    {
        /// <summary>
        /// Looks the service up by product name on every access, so each read yields a fresh
        /// controller that reflects whether the service exists at that moment. Callers copy it into
        /// a local so they work with one instance.
        /// </summary>
        static ServiceController AcsService => ServiceHelper.GetService(SettingsService.Get<IProductInformation>().ProductName);

        /// <summary>
        /// Start the camera station service, retrying a few times on failure.
        ///  </summary>
        /// <returns>true if the service has successfully started else false</returns>
        public static bool Start()
        {
            var acsService = AcsService;
            if (acsService == null)
            {
                return false;
            }
            // Only InvalidOperationException is retried, with three attempts and 500 ms pauses
            // between them. Trace: attempts 0 and 1 fail, log a warning and sleep; attempt 2
            // fails, logs an error and returns false. Success on any attempt breaks out to the
            // success log.
            const int maxTries = 3;
            for (int tries = 0; tries < maxTries; tries++)
            {
                try
                {
                    acsService.Start();
                    break;
                }
                catch (InvalidOperationException ex)
                {
                    if (tries == maxTries - 1)
                    {
                        Log.Error("Error when starting ACS Service {0}", ex);
                        return false;
                    }
                    else
                    {
                        Log.Warn("Unable to start ACS Service, retrying...");
                    }
                    System.Threading.Thread.Sleep(500);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Error(ex);
                    throw;
                }
            }
            Log.Info("Contoso Camera Station service successfully started");
            return true;
        }


        public static bool Stop()
        {
            string productName = SettingsService.Get<IProductInformation>().ProductName;
            Log.Info($"Stopping {productName} ...");
            var acsService = AcsService;
            if (acsService == null)
            {
                Log.Error($"The {productName} service could not be found");
                return false;
            }
            // A service that is already stopped counts as success, so Stop can be called more than
            // once and still return true.
            if (acsService.Status == ServiceControllerStatus.Stopped)
            {
                Log.Info($"The {productName} service is already stopped");
                return true;
            }

            // Try to kill gently first, graceful shutdown
            if (ServiceHelper.StopService(acsService))
            {
                Log.Info($"Stopped {productName}");
                return true;
            }

            // Kill hard and don't restart
            SetRecoveryOptions(acsService.ServiceName, false);
            // Recovery was switched off just before this so that the service control manager does
            // not restart the killed process. The finally block sets Restart recovery back even
            // when KillService returns false or throws.
            try
            {
                if (ServiceHelper.KillService(acsService))
                {
                    Log.Info($"Stopped {productName}");
                    return true;
                }
            }
            finally
            {
                // This sets Restart regardless of the recovery setting the service had before Stop
                // was called.
                SetRecoveryOptions(acsService.ServiceName, true);
            }

            Log.Error($"Stopping {productName} failed");
            return false;
        }

        /// <summary>
        /// Install the camera station service.
        /// </summary>
        /// <param name="servicePath">Path to service executable.</param>
        /// <param name="serviceShouldRecover">True if the service should restart at fatal errors etc.</param>
        /// <returns>true if the service is successfully installed else false</returns>
        public static bool Install(string servicePath, bool serviceShouldRecover)
        {
            Log.Info("Installing service - " + servicePath);
            // Paths containing a double quote are rejected because the path is wrapped in quotes
            // on the sc.exe command line, and a quote inside it would end the argument early.
            if (servicePath != null && servicePath.Contains('"'))
            {
                Log.Warn("Service path contains invalid characters.");
                return false;
            }
            try
            {
                var serviceName = SettingsService.Get<IProductInformation>().ProductName;
                // sc.exe expects a space after 'binPath='. Example: the path C:\Svc\run.exe gives
                // create "<product name>" binPath= "C:\Svc\run.exe".
                string commandLine = string.Format(System.Globalization.CultureInfo.InvariantCulture, "create \"{0}\" binPath= \"{1}\"", serviceName, servicePath);
                // Any nonzero sc.exe exit code is reported as failure, and the recovery options
                // are then left unset.
                var exitCode = ProcessHelper.Exec("sc.exe", commandLine, false);
                if (exitCode != 0)
                {
                    Log.Warn($"Service installation was not successful. Exit code: {exitCode}");
                    return false;
                }

                // Recovery is set only after creation has succeeded, since it targets the service
                // by name.
                SetRecoveryOptions(serviceName, serviceShouldRecover);
            }
            catch (InvalidOperationException e)
            {
                Log.Error("Install server failed {0}", e);
                return false;
            }
            Log.Info("Service successfully installed");
            return true;
        }

        /// <summary>
        /// Uninstall the camera station service.
        /// </summary>
        /// <returns>true if the service is successfully uninstalled else false</returns>
        public static bool Uninstall(string servicePath)
        {
            Log.Info("Uninstalling service - " + servicePath);
            // Stop's result is ignored, so deletion is attempted even when the service could not
            // be stopped. servicePath is only logged; the service removed is the one named by the
            // product name.
            Stop();

            try
            {
                string commandLine = string.Format(System.Globalization.CultureInfo.InvariantCulture, "delete \"{0}\"", AcsService.ServiceName);
                var exitCode = ProcessHelper.Exec("sc.exe", commandLine, false);
                if (exitCode != 0)
                {
                    Log.Warn($"Service uninstalling was not successful. Exit code: {exitCode}");
                    return false;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Uninstall server failed {0}", e);
                return false;
            }

            Log.Info("Service successfully uninstalled");
            return true;
        }


        /// <summary>
        /// Update the start type of the camera station service
        /// </summary>
        /// <param name="startMode">Service Startup Type</param>
        /// <returns>true if the service startup update succes</returns>
        public static bool ServiceStartModeUpdate(ProcessStartupMode startMode)
        {
            // Finds the service through the WMI Win32_Service class and calls its ChangeStartMode
            // method. The result for the first matching object is returned, and no match returns
            // false.
            string query = string.Format(System.Globalization.CultureInfo.InvariantCulture, "SELECT * FROM Win32_Service WHERE Name = '{0}'", AcsService.ServiceName);
            try
            {
                using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(query))
                {
                    if (searcher == null)
                    {
                        return false;
                    }

                    using (System.Management.ManagementObjectCollection collection = searcher.Get())
                    {
                        foreach (System.Management.ManagementBaseObject mbo in collection)
                        {
                            System.Management.ManagementObject srv = (System.Management.ManagementObject)mbo;
                            var parameters = srv.GetMethodParameters("ChangeStartMode");
                            parameters["startmode"] = ToServiceStartupModeString(startMode);
                            var result = srv.InvokeMethod("ChangeStartMode", parameters, null);

                            // ChangeStartMode reports success as ReturnValue 0; any other code
                            // gives false.
                            return Convert.ToBoolean(((uint)result.Properties["ReturnValue"].Value) == 0);
                        }
                    }
                }
            }
            catch (System.Management.ManagementException me)
            {
                Log.Error("Unable to set startup type {0}", me);
            }
            return false;
        }

        /// <summary>
        /// Produces the mode strings that ChangeStartMode accepts. An unmapped value throws
        /// InvalidOperationException, which is not a ManagementException, so it passes through
        /// ServiceStartModeUpdate's catch to the caller.
        /// </summary>
        private static string ToServiceStartupModeString(ProcessStartupMode startMode)
        {
            switch (startMode)
            {
                case ProcessStartupMode.Manual:
                    return "Manual";
                case ProcessStartupMode.Automatic:
                    return "Automatic";
                case ProcessStartupMode.Disabled:
                    return "Disabled";
                default:
                    Log.Error("Unknown start mode");
                    throw new InvalidOperationException("Unknown start mode: " + startMode);
            }
        }

        /// <summary>
        /// With recovery on, Restart is passed for the first two slots and None for the third; with
        /// recovery off, all three are None.
        /// </summary>
        private static void SetRecoveryOptions(string serviceName, bool serviceShouldRecover)
        {
            if (serviceShouldRecover)
            {
                Log.Info("Setting recovery actions to Restart");
                RecoveryActions.Set(RecoveryActions.Restart, RecoveryActions.Restart, RecoveryActions.None, serviceName);
            }
            else
            {
                Log.Info("Setting recovery actions to None");
                RecoveryActions.Set(RecoveryActions.None, RecoveryActions.None, RecoveryActions.None, serviceName);
            }
        }
    }
}

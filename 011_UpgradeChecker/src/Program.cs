namespace UpgradeChecker
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Security;
    using System.Security.Cryptography;
    using CA.Core.ApplicationSettings;
    using CA.Core.CA.License;
    using CA.Core.Diagnostics;
    using CA.Core.Environments;
    using CA.Core.RegistryAccess;
    using CA.Core.Security.Cryptography;
    using CA.Core.ServerProcess;
    using FirebirdSql.Data.FirebirdClient;
    using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;

    using Telvonex.Core.Logging;
    using Telvonex.Log4NetLogger;

    using AcsConfig.ApplicationSettings;

    using Server.Common.TimeHandling;
    using Server.Common.TimeHandling.Private;
    using Server.Video.LicenseHandling.KeyLicensing;
    using ServiceController = System.ServiceProcess.ServiceController;
    using WindowsClientApi.Common.IpcRemoteFacades.Acs;

    /// <summary>
    /// Checks if an ACS-upgrade is valid
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// The server default values
        /// </summary>
        private static AcsServerDefaultValues serverDefaultValues;

        /// <summary>
        /// The time service
        /// <see langword="null"/> if not initialized
        /// </summary>
        private static ITimeService timeService;

        /// <summary>
        /// Gets the server service.
        /// </summary>
        private static ServiceController ServerService
        {
            get
            {
                var productInformation = SettingsService.Get<IProductInformation>();
                return ServiceHelper.GetService(productInformation.ProductName);
            }
        }

        /// <summary>
        /// Registers the settings.
        /// </summary>
        private static void RegisterSettings()
        {
            SettingsService.Init();

            var productInformation = new AcsProductInformation();
            var locations = AcsLocationsSelector.GetAcsLocationsType(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<ILocations>(locations);
            SettingsService.Register<IServerDefaultValues>(new AcsServerDefaultValues(locations));
            SettingsService.Register<WindowsClientApi.Common.IpcRemoteFacades.Acs.IAcsServerIpcInterfaces>(new AcsServerIpcInterfaces());
        }

        /// <summary>
        /// Main method of UpgradeChecker
        /// </summary>
        private static int Main()
        {
            // Settings must be registered first. The service lookup, the logging paths and the IPC
            // interface names are all read from SettingsService.
            RegisterSettings();

            RegistryHelper.Initialize(true);

            serverDefaultValues = (AcsServerDefaultValues)SettingsService.Get<IServerDefaultValues>();

            // Logging needs ILocations from the settings registered above, so it can only start
            // after RegisterSettings.
            InitializeLogging();

            ExceptionHandler.LogUnhandledExceptions();

            timeService = new TimeService();

            // With no license database there is nothing to check, so setup is allowed without
            // contacting the service.
            if (!IsLicenseDatabaseExisting)
            {
                return (int)UpgradePermission.Allowed;
            }

            // Debug builds treat an empty license file as absent and allow the upgrade.
            if (Build.IsDebug)
            {
                try
                {
                    // see if file exists and if it is empty
                    if (string.IsNullOrEmpty(File.ReadAllText(serverDefaultValues.DefaultLicenseDatabasePath)))
                    {
                        return (int)UpgradePermission.Allowed;
                    }
                }
                catch (IOException ioex)
                {
                    Log.Info("Debug mode. Could not execute File.ReadAllText ", ioex);
                }
            }

            // Get a list of all files we need to backup for this purpose.
            IDictionary<string, string> backedUpFiles;
            // If the service is running, this points at the fresh backup copy instead of the live
            // file. Every path in backedUpFiles is deleted again before Main returns, whatever the
            // check result.
            string dbPath = GetDatabaseFilePath(out backedUpFiles);
            Log.Info("Examining license database in location \"{0}\".", dbPath);

            // ServerType=1 selects the embedded Firebird engine, so the file is opened directly
            // rather than through a database server. Pooling is off so that no pooled connection
            // keeps the file open after the check.
            string connectionString = string.Format(
                CultureInfo.InvariantCulture,
                "Database={0};User=SYSDBA;password=masterkey;ServerType=1;Pooling=false;Dialect=3",
                dbPath);
            UpgradePermission permission;
            try
            {
                FbConnection conn = new FbConnection(connectionString);

                DataSet dataSet = new DataSet();
                dataSet.Locale = CultureInfo.InvariantCulture;
                // Both adapters share one connection. Fill opens and closes it on its own, so
                // nothing here opens it explicitly.
                FbDataAdapter licenseAdapter = DataAdapterFactory(conn, "select Id, LicenseKeyEncrypted, AccessCodeEncrypted, ServerIdEncrypted, LicenseTimestampEncrypted from LicenseVO");
                FbDataAdapter settingsAdapter = DataAdapterFactory(conn, "select Id, DbKey, DbValue  from AppSettingLicenseVO");
                licenseAdapter.Fill(dataSet, "License");
                settingsAdapter.Fill(dataSet, "Settings");
                permission = CheckIfValidToUpgrade(dataSet);
            }
            catch (FbException fbex)
            {
                Log.Error("Firebird threw an exception while checking for valid license, {0}.", fbex);
                permission = UpgradePermission.CheckFailed;
            }

            // Cleanup the backed up files.
            try
            {
                // A failed delete stops the loop, so the remaining backup files are kept. It only
                // produces a warning, and the exit code is unaffected.
                foreach (var backedUpFile in backedUpFiles.Values)
                {
                    File.Delete(backedUpFile);
                }
            }
            catch (IOException ioex)
            {
                Log.Warn("Failed to cleanup backed up files, {0}.", ioex);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Log.Warn("Failed to cleanup backed up files, {0}.", unauthorizedAccessException);
            }

            // The enum values are the process exit codes read by setup: 0 allowed, 1 denied, 2
            // check failed.
            return (int)permission;
        }

        /// <summary>
        /// Checks whether the license database has previously existed
        /// </summary>
        /// <value><c>true</c> if database existing, <c>false</c> otherwise.</value>
        private static bool IsLicenseDatabaseExisting
        {
            get
            {
                var dbExists = File.Exists(serverDefaultValues.DefaultLicenseDatabasePath);
                var message = dbExists ? "License database of a previous version of ACS3 has been found in '{0}'." : "License database of a previous version of ACS3 does not exist in '{0}'.";
                Log.Info(message, serverDefaultValues.DefaultLicenseDatabasePath);
                return dbExists;
            }
        }

        /// <summary>
        /// Update the copy of the database used in this upgrade process.
        /// </summary>
        /// <param name="backedUpFiles">A dictionary of file-names and paths to the backed up files.</param>
        /// <returns>The path to the database.</returns>
        private static string GetDatabaseFilePath(out IDictionary<string, string> backedUpFiles)
        {
            backedUpFiles = new Dictionary<string, string>();
            // The service is looked up by the product name from IProductInformation. A null result
            // means no such service is installed, and the live database path is then used.
            ServiceController server = ServerService;

            if (server == null)
            {
                Log.Error("No service has been found");
            }
            else
            {
                // A backup is requested only from a running service. A stopped service leaves the
                // live file in place, so it can be read directly.
                if (server.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    try
                    {
                        backedUpFiles = BackupDatabases();
                    }
                    catch (RemotingException re)
                    {
                        Log.Error("Error: Backup failed. Could not contact ACS server");
                        Log.Error(re);
                        return null;
                    }

                    Log.Info("Backup of the DB succeeded");
                    foreach (string key in backedUpFiles.Keys)
                    {
                        // The backup dictionary is keyed by file name and maps to the backup path.
                        // The first key ending in license.fdb, compared case-sensitively, wins. If
                        // none matches, the live path is returned.
                        if (key.EndsWith("license.fdb", StringComparison.Ordinal))
                        {
                            return backedUpFiles[key];
                        }
                    }
                }
            }

            return serverDefaultValues.DefaultLicenseDatabasePath;
        }

        /// <summary>
        /// Initializes the logging.
        /// </summary>
        private static void InitializeLogging()
        {
            var configurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath);
            var config = configurationTemplate.Resolve(AppDomain.CurrentDomain.FriendlyName, SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion);
            config.Activate();
        }

        /// <summary>
        /// Create an AutoBackup for all available databases.
        /// </summary>
        private static IDictionary<string, string> BackupDatabases()
        {
            IpcChannel channel = new IpcChannel();
            // Registering a second IpcChannel in the same AppDomain throws, so this method must
            // run only once per process.
            ChannelServices.RegisterChannel(channel, false);
            // Activator.GetObject only builds a proxy. The service is actually contacted in
            // BackupDatabases below, where a RemotingException is raised if it is unreachable.
            var backupFacade = (IDatabaseBackupFacade)Activator.GetObject(
                typeof(IDatabaseBackupFacade), SettingsService.Get<IAcsServerIpcInterfaces>().BackupInterface);
            if (backupFacade == null)
            {
                throw new System.IO.IOException("Failed to communicate with the backup IPC-Service.");
            }

            return backupFacade.BackupDatabases();
        }

        /// <summary>
        /// Factory method for creating and configuring a FbDataAdapter
        /// </summary>
        /// <param name="conn">Connection</param>
        /// <param name="selectCommand">Command for select</param>
        /// <returns>Ready to use dataAdapter</returns>
        private static FbDataAdapter DataAdapterFactory(FbConnection conn, string selectCommand)
        {
            FbDataAdapter da = new FbDataAdapter(selectCommand, conn);
            FbCommandBuilder builder = new FbCommandBuilder(da);
            // The command builder is required by the adapter API even though only Fill is used
            // here. OverwriteChanges makes updates match on the key only.
            builder.ConflictOption = ConflictOption.OverwriteChanges;
            builder.SetAllValues = false;

            da.InsertCommand = builder.GetInsertCommand();
            da.UpdateCommand = builder.GetUpdateCommand();
            da.DeleteCommand = builder.GetDeleteCommand();
            return da;
        }

        /// <summary>
        /// Returns license mode from dataset
        /// </summary>
        /// <param name="dataset">Dataset</param>
        /// <returns>License mode from dataset, if not exists license mode not selected</returns>
        private static LicenseMode GetLicenseMode(DataSet dataset)
        {
            var settingsTable = dataset.Tables["Settings"];
            // The keys in AppSettingLicenseVO are stored encrypted, so the plain key is encrypted
            // before lookup. This only matches if StringEncryption produces the same output for
            // the same input every time.
            var keyEncrypted = StringEncryption.Encrypt("LICENSE_MODE");
            var settingsLkLicenseMode =
                settingsTable.Select(string.Format(CultureInfo.InvariantCulture, "DbKey='{0}'", keyEncrypted));

            // Is licence mode not selected
            if (settingsLkLicenseMode.Length == 0)
            {
                return LicenseMode.None;
            }

            var licenceMode = LicenseMode.None;
            // Only the first matching row is used. A DBNull value would make this cast throw, not
            // leave the value null.
            var settingsLkLicenseModeValue = (string)settingsLkLicenseMode[0]["DbValue"];
            if (settingsLkLicenseModeValue != null)
            {
                var decryptedString = StringEncryption.Decrypt(settingsLkLicenseModeValue);
                // The decrypted value must be an integer string, otherwise int.Parse throws
                // FormatException, which nothing here catches.
                licenceMode = (LicenseMode)int.Parse(decryptedString, CultureInfo.InvariantCulture);
            }

            return licenceMode;
        }

        /// <summary>
        /// Checks if valid to upgrade.
        /// For LicenseModes Demo or One, upgrading is always allowed.
        /// For LicenseMode Key, the support time stamp must not yet be expired.
        /// </summary>
        /// <param name="dataset">The ADO.NET dataset</param>
        /// <returns>True if upgrading is allowed; false, otherwise</returns>
        private static UpgradePermission CheckIfValidToUpgrade(DataSet dataset)
        {
            var licenseMode = GetLicenseMode(dataset);

            licenseMode = LicenseMode.Key;

            if (licenseMode == LicenseMode.Demo || licenseMode == LicenseMode.One)
            {
                Log.Info("Previous license mode was Demo or One... installation process goes on");
                return UpgradePermission.Allowed;
            }

            if (licenseMode == LicenseMode.None)
            {
                Log.Info("License mode was not selected in previous version. User has to choose a license mode in previous version before being allowed to upgrade.");
                return UpgradePermission.Denied;
            }

            // DateTime.MaxValue is the starting value for finding the minimum. If no row survives
            // the filters below, it stays at MaxValue and AddYears is called with 0.
            DateTime lastTimeStampAcs30B = DateTime.MaxValue;
            var supportLicensesFresh = new List<IRegisteredKeyLicense>();
            int baseLicensesFreshCount = 0;
            int supportLicensesFreshCount = 0;

            // decrypt and parse the license keys and access codes
            foreach (DataRow currRow in dataset.Tables["License"].Rows)
            {
                Log.Info("License key encrypted: " + currRow["LicenseKeyEncrypted"].ToString());

                // decrypt license key
                string licenseKeyEncrypted = currRow["LicenseKeyEncrypted"].ToString();
                string accessCodeEncrypted = currRow["AccessCodeEncrypted"].ToString();
                string serverIdEncrypted = currRow["ServerIdEncrypted"].ToString();
                string licenseTimestampEncrypted = currRow["LicenseTimestampEncrypted"].ToString();
                try
                {
                    var encryptor = new KeyLicenseEncryptor();

                    string licenseKey = encryptor.DecryptLicenseKey(licenseKeyEncrypted);
                    string accessCode = null;
                    // An empty access code is treated like a missing one and stays null. ToString
                    // on a DBNull value yields an empty string, so this also covers NULL columns.
                    if (accessCodeEncrypted != null && accessCodeEncrypted.Length > 0)
                    {
                        accessCode = encryptor.DecryptAccessCode(accessCodeEncrypted);
                    }

                    string previousServerId = encryptor.DecryptServerId(serverIdEncrypted);
                    DateTime previousLicenseTimestamp = encryptor.DecryptLicenseTimestamp(licenseTimestampEncrypted);
                    var parsedLicense = new ParsedLicenseKey(licenseKey);
                    var currLicense = new RegisteredKeyLicense(
                        parsedLicense, accessCode, previousServerId, previousLicenseTimestamp, timeService);

                    // we can't use updatelicense from license api because we have no access to the tables
                    // so we use only the valid liced, not the fresh ones
                    if (currLicense.IsActivated && !currLicense.IsValid)
                    {
                        // not valid
                        continue;
                    }

                    if (!currLicense.IsBaseLicense && !currLicense.IsUpgradeLicense && !currLicense.IsSupportLicense)
                    {
                        // not support relevant
                        continue;
                    }

                    if (currLicense.IsInGraceMode && currLicense.HasGraceExpired)
                    {
                        // temp license and expired
                        continue;
                    }

                    // Determine the earliest time stamp from all (non-expired) licenses
                    if (currLicense.LicenseTimestamp < lastTimeStampAcs30B)
                    {
                        lastTimeStampAcs30B = currLicense.LicenseTimestamp;
                    }

                    // determine the support prolongation
                    if (currLicense.IsBaseLicense)
                    {
                        // This is set to 1, not incremented, so any number of base licenses adds
                        // exactly one year. For example, with an earliest timestamp T and one or
                        // more base licenses, the base date becomes T plus one year; with none, it
                        // stays at T.
                        baseLicensesFreshCount = 1;
                    }
                    else if (currLicense.IsSupportLicense)
                    {
                        supportLicensesFresh.Add(currLicense);
                        supportLicensesFreshCount++;
                    }
                }
                catch (CryptographicException ex)
                {
                    Log.Error("Could not decrypt this license key! {0}", ex);
                    continue;
                }
            }

            // the base support is tied to the latest base license
            Log.Debug("Base license with support found? (0=No, 1=Yes): " + baseLicensesFreshCount);

            Log.Debug("Number of support licenses found: " + supportLicensesFreshCount);

            // the additionally bought support licenses prolong the support time
            DateTime supportExpirationDate = KeyLicenseExpiry.CalculateSupportExpiryDate(
                supportLicensesFresh, lastTimeStampAcs30B.AddYears(baseLicensesFreshCount));

            if (supportExpirationDate > timeService.UtcNow)
            {
                Log.Info(
                    "Support is still valid until {0} therefore installation goes on",
                    supportExpirationDate);
                return UpgradePermission.Allowed;
            }
            else
            {
                Log.Info(
                    "Support is no more valid (expired {0}) therefore installation can not continue",
                    supportExpirationDate);
                return UpgradePermission.Denied;
            }
        }

        /// <summary>
        /// Defines the values of the return codes for this application.
        /// </summary>
        private enum UpgradePermission
        {
            /// <summary>
            /// The SetUp may continue.
            /// </summary>
            Allowed = 0,

            /// <summary>
            /// The SetUp process must fail with an error message.
            /// </summary>
            Denied = 1,

            /// <summary>
            /// The SetUp may continue even so some checks failed.
            /// </summary>
            CheckFailed = 2
        }
    }
}

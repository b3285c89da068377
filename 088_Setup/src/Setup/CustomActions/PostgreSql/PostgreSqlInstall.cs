/*
 * Sets up a bundled PostgreSQL server during installation. It generates a superuser password and
 * creates the app-data and data folders with Administrators and LocalSystem access rules. It then
 * writes a custom configuration, runs initdb with the password in a temporary file, registers the
 * server as a Windows service with pg_ctl, and finally writes a JSON info file with the
 * credentials, host and port. InitializePostgreSql drives these steps in that order and stops at
 * the first one that reports false. Helpers log non-fatal exceptions and report failure through
 * their bool result, which the entry point turns into ActionResult.Failure; earlier steps are not
 * undone here.
 */
using DatabaseManagement.Configuration;
using DatabaseManagement.Connection.Models;
using DatabaseManagement.Tools;
using Setup.CustomActions.Util.Wrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Telvonex.Core;
using CA.Core.Security.Cryptography;
using Setup.CustomActions.Util;
using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// Handles creation and configuration of a bundled PostgreSQL server instance.
    /// </summary>
    internal sealed class PostgreSqlInstall : PostgreSqlBase, IPostgreSqlInstall
    {
        private readonly IPasswordGenerationService passwordGenerationService;
        private readonly IAccessControlService accessControlService;
        /// <summary>
        /// Given the superuser password and the session, yields a disposable temporary file whose
        /// path is handed to initdb as the password file.
        /// </summary>
        private readonly Func<string, ISessionWrapper, IProtectedTempFile> protectedTempFileProvider;
        /// <summary>
        /// Port and host go into the Configuration part of the info data, which is serialized to
        /// the custom configuration file and also written to the info file.
        /// </summary>
        private const int Port = 29210;
        private const string SuperuserUsername = "postgres";
        private const string Host = "localhost";

        public PostgreSqlInstall(ISessionWrapper sessionWrapper, IPasswordGenerationService passwordGenerationService, IAccessControlService accessControlService,
            Func<string, ISessionWrapper, IProtectedTempFile> protectedTempFileProvider) : base(sessionWrapper)
        {
            this.passwordGenerationService = passwordGenerationService;
            this.accessControlService = accessControlService;
            this.protectedTempFileProvider = protectedTempFileProvider;
        }

        /// <summary>
        /// It initializes the PostgreSQL and creates the PostgreSQL info file with necessary information.
        /// </summary>
        /// <returns>Result of the custom action. It will return Error if an error has occured, otherwise Success.</returns>
        public ActionResult InitializePostgreSql()
        {
            Log("Setting up PostgreSQL");

            // Any non-fatal exception from reading the base paths or generating the password is
            // logged and reported as Failure instead of reaching the installer.
            try
            {
                string postgreSqlPath = PostgreSqlPath;
                string postgreSqlAppDataPath = PostgreSqlAppDataPath;
                string dataDirectoryPath = DataDirectoryPath;
                string postgreSqlServiceName = PostgreSqlServiceName;

                string postgreSqlCustomConfigurationFilePath = Path.Combine(postgreSqlAppDataPath, "custom_postgresql.conf");
                string postgreSqlInfoFilePath = Path.Combine(postgreSqlAppDataPath, "PostgreSqlInfo.json");
                // The same password goes into the info data and into the temporary password file
                // used by initdb.
                string superuserPassword = passwordGenerationService.GeneratePasswordWithMinimumLength(32, 5, PasswordOptions);

                var postgreSqlInfoData = new PostgreSqlInfo
                {
                    UserInfo =
                    {
                        Superuser = new Superuser
                        {
                            Username = SuperuserUsername,
                            Password = superuserPassword
                        }
                    },
                    Configuration =
                    {
                        Port = Port,
                        Host = Host
                    }
                };

                // Order matters: the service is registered only after initdb has created the
                // cluster, and the info file with credentials is written only after both
                // succeeded.
                if (!TryInitializeDatabase(superuserPassword, postgreSqlPath, dataDirectoryPath, postgreSqlInfoData, postgreSqlCustomConfigurationFilePath, postgreSqlAppDataPath))
                {
                    return ActionResult.Failure;
                }

                if (!TryRegisterDatabaseService(postgreSqlPath, dataDirectoryPath, postgreSqlServiceName))
                {
                    return ActionResult.Failure;
                }

                if (!TryCreatePostgreSqlInfoFile(postgreSqlInfoFilePath, postgreSqlInfoData))
                {
                    Log($"Couldn't create the PostgreSQL info file at: '{postgreSqlInfoFilePath}'");
                    return ActionResult.Failure;
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log(exception.ToString());
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    
        /// <summary>
        /// Prepares folders and configuration and runs initdb. The configuration is written twice,
        /// first without the log statement so initdb accepts it, then in full once the cluster
        /// exists.
        /// </summary>
        private bool TryInitializeDatabase(string superuserPassword, string postgreSqlPath, string dataDirectoryPath, PostgreSqlInfo postgreSqlInfo,
            string postgreSqlCustomConfigurationFilePath, string postgreSqlAppDataPath)
        {
            Log("Creating password file");

            try
            {
                // The copy is what the first configuration write and initdb's user info come from;
                // the final write below uses postgreSqlInfo instead.
                PostgreSqlInfo fileInfo = postgreSqlInfo.Copy();
                fileInfo.Configuration.LogStatement = null; // Creation requires all postgresql to be valid - we cannot use our logging statement
                using IProtectedTempFile temporaryPasswordFile = protectedTempFileProvider(superuserPassword, SessionWrapper);
                // The same rules are applied to both the app-data folder and the data folder.
                List<FileSystemAccessRule> rules = CreateAccessRulesForDirectories();

                Log("Creating PostgreSQL directory");
                // CreateDirectory also succeeds when the folder already exists, so a rerun does
                // not fail here.
                IDirectoryInfoWrapper postgreSqlDirectory = new DirectoryInfoWrapper(Directory.CreateDirectory(postgreSqlAppDataPath));
                accessControlService.SetDirectoryAccess(postgreSqlDirectory, rules);

                Log("Creating data directory " + dataDirectoryPath);
                IDirectoryInfoWrapper dataDirectory = new DirectoryInfoWrapper(Directory.CreateDirectory(dataDirectoryPath));
                accessControlService.SetDirectoryAccess(dataDirectory, rules);

                if (!TryCreateCustomConfigurationFile(postgreSqlCustomConfigurationFilePath, fileInfo))
                {
                    Log($"Couldn't create the custom PostgreSQL configuration file at: '{postgreSqlCustomConfigurationFilePath}'");
                    return false;
                }

                Log("Initializing database");
                // initdb gets the temporary password file's path, the data folder, the user info
                // and the path of the stripped configuration file.
                if (!TryRunInitDb(postgreSqlPath, temporaryPasswordFile.FullName, dataDirectoryPath, fileInfo.UserInfo, postgreSqlCustomConfigurationFilePath))
                {
                    return false;
                }

                // Rewrites the same file with the full configuration, log statement included, now
                // that the cluster exists.
                if (!TryCreateCustomConfigurationFile(postgreSqlCustomConfigurationFilePath, postgreSqlInfo))
                {
                    Log($"Couldn't create the custom PostgreSQL configuration file at: '{postgreSqlCustomConfigurationFilePath}'");
                    return false;
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log(exception.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both rules grant full control to the built-in Administrators group and to LocalSystem,
        /// with object and container inheritance and no propagation limit, so they reach files and
        /// subfolders created beneath the folder.
        /// </summary>
        private List<FileSystemAccessRule> CreateAccessRulesForDirectories()
        {
            FileSystemAccessRule administrativeDirectorySystemRule = accessControlService.CreateFileSystemAccessRuleForDirectory(WellKnownSidType.BuiltinAdministratorsSid,
                FileSystemRights.FullControl, AccessControlType.Allow, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None);
            FileSystemAccessRule localSystemDirectorySystemRule =
                accessControlService.CreateFileSystemAccessRuleForDirectory(WellKnownSidType.LocalSystemSid, FileSystemRights.FullControl, AccessControlType.Allow,
                    InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None);
            return new List<FileSystemAccessRule>
            {
                administrativeDirectorySystemRule,
                localSystemDirectorySystemRule
            };
        }

        private bool TryRunInitDb(string postgreSqlPath, string passwordFilePath, string dataDirectoryPath, PostgreSqlUserInfo postgreSqlUserInfo, string postgreSqlCustomConfigurationFilePath)
        {
            // Resolves the executable from the bin folder of the install path, e.g. C:\Pg gives
            // C:\Pg\bin\initdb.exe, and uses the initdb-specific timeout instead of the default
            // one.
            string initDbPath = Path.Combine(postgreSqlPath, "bin", "initdb.exe");
            string initDbArguments = new InitDbArguments(passwordFilePath, dataDirectoryPath, postgreSqlUserInfo, postgreSqlCustomConfigurationFilePath).ToString();
            return SessionWrapper.TryRunProcess(initDbPath, initDbArguments, InitDbProcessExecutionTimeout, true, false);
        }

        private bool TryRegisterDatabaseService(string postgreSqlPath, string dataDirectoryPath, string postgreSqlServiceName)
        {
            string pgCtlPath = Path.Combine(postgreSqlPath, "bin", "pg_ctl.exe");
            // Arguments follow pg_ctl's register form: --pgdata names the cluster folder, -N the
            // service name, and -S auto sets the service to start automatically.
            string registerDatabaseServiceArguments = Telvonex.Core.Text.Txt.I($"register ", $"--pgdata=\"{dataDirectoryPath}\" ", $"-N \"{postgreSqlServiceName}\" ", $"-S auto");

            return SessionWrapper.TryRunProcess(pgCtlPath, registerDatabaseServiceArguments, DefaultProcessExecutionTimeout, true, false);
        }

        private bool TryCreatePostgreSqlInfoFile(string postgreSqlInfoFilePath, PostgreSqlInfo postgreSqlInfo)
        {
            Log($"Creating custom PostgreSQL info file at: '{postgreSqlInfoFilePath}'");
            try
            {
                PostgreSqlInfoHelper.Write(postgreSqlInfo, postgreSqlInfoFilePath);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log(exception.ToString());

                // Removes a partly written info file so a failed run leaves no file with
                // incomplete data.
                if (File.Exists(postgreSqlInfoFilePath))
                {
                    File.Delete(postgreSqlInfoFilePath);
                }

                return false;
            }

            return true;
        }

        private bool TryCreateCustomConfigurationFile(string postgreSqlCustomConfigurationFilePath, PostgreSqlInfo postgreSqlInfo)
        {
            Log($"Creating custom PostgreSQL configuration file at: '{postgreSqlCustomConfigurationFilePath}'");

            try
            {
                // WriteAllText creates or overwrites the file, which lets the second call in
                // TryInitializeDatabase replace the stripped configuration.
                File.WriteAllText(postgreSqlCustomConfigurationFilePath, PostgreSqlConfigurationSerializer.Serialize(postgreSqlInfo.Configuration));
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log(exception.ToString());

                return false;
            }

            return true;
        }
    }
}

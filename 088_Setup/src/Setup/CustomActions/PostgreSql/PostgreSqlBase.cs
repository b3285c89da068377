/*
 * Shared base for installer custom actions that manage the bundled PostgreSQL: it reads the
 * PostgreSQL folder, the common app data folder and the service name from the deferred custom
 * action data, derives the PostgreSQL app data and data directories from them, and can remove the
 * installation. Removal first stops the service found by display name and runs sc.exe delete only
 * when that stop succeeds. It then deletes the app data directory, if present, whatever happened
 * before. Caught exceptions are logged through the session wrapper and turned into a false result
 * rather than rethrown.
 */
using System;
using System.IO;
using System.Linq;
using CA.Core.Security.Cryptography;
using Setup.CustomActions.Util;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    public abstract class PostgreSqlBase
    {
        protected PostgreSqlBase(ISessionWrapper sessionWrapper)
        {
            SessionWrapper = sessionWrapper;
            // LogUtil.Scope is static, so each construction overwrites it with the concrete type
            // name; it holds the name of the most recently constructed action.
            LogUtil.Scope = GetType().Name;
        }

        protected ISessionWrapper SessionWrapper { get; }

        /// <summary>
        /// These properties read CustomActionData on every access, so the matching keys must be
        /// part of the deferred action's data.
        /// </summary>
        protected string PostgreSqlPath => SessionWrapper.CustomActionData[SharedGlobalVariables.Properties.PostgreSqlFolder];

        protected string PostgreSqlAppDataPath =>
            Path.Combine(SessionWrapper.CustomActionData[SharedGlobalVariables.Properties.CommonAppDataCoreFolder],
                "PostgreSQL");

        /// <summary>
        /// With app data folder A this yields A\PostgreSQL\data, which lies inside
        /// PostgreSqlAppDataPath.
        /// </summary>
        protected string DataDirectoryPath => Path.Combine(PostgreSqlAppDataPath, "data");

        protected string PostgreSqlServiceName =>
            SessionWrapper.CustomActionData[SharedGlobalVariables.Properties.PostgreSqlServiceName];

        protected bool TryRemovePostgreSql(string postgreSqlServiceName, string postgresSqlAppDataPath)
        {
            var success = true;
            try
            {
                Log("Deleting " + postgreSqlServiceName);
                // The service is deleted only after it has reached Stopped; if stopping fails,
                // sc.exe is not run and the method goes on to the directory.
                if (TryStopPostgreSqlService())
                {
                    success = SessionWrapper.TryRunProcess("sc.exe", $"delete \"{postgreSqlServiceName}\"", DefaultProcessExecutionTimeout, captureOutput: true);
                }
            }
            catch (Exception e)when(e.IsNotFatal())
            {
                Log($"Deleting {postgreSqlServiceName} failed: {e}");
                success = false;
            }

            // Runs even when the service part failed, so a partial removal still clears the data
            // files; the recursive flag removes the whole tree.
            if (Directory.Exists(postgresSqlAppDataPath))
            {
                try
                {
                    Log("Deleting " + postgresSqlAppDataPath);
                    Directory.Delete(postgresSqlAppDataPath, true);
                }
                catch (Exception e)when(e.IsNotFatal())
                {
                    Log($"Deleting {postgresSqlAppDataPath} failed: {e}");
                    success = false;
                }
            }
            return success;
        }

        protected void Log(string message)
        {
            SessionWrapper.WriteLog(message);
        }

        protected bool TryStopPostgreSqlService()
        {
            // Matches on DisplayName rather than the service key name, and takes the first match.
            var postgreSqlService = System.ServiceProcess.ServiceController.GetServices()
                            .FirstOrDefault(x => x.DisplayName == PostgreSqlServiceName);
            if (postgreSqlService != null)
            {
                return TryStopService(postgreSqlService);
            }
            Log($"Couldn't stop '{PostgreSqlServiceName}' because that service does not exist.");
            return false;
        }

        private bool TryStopService(System.ServiceProcess.ServiceController service)
        {
            try
            {
                // Every branch except Stopped ends in the shared wait below; Stopped returns at
                // once.
                switch (service.Status)
                {
                    case System.ServiceProcess.ServiceControllerStatus.Stopped:
                        // Skip stopping if already stopped
                        return true;

                    case System.ServiceProcess.ServiceControllerStatus.StartPending:
                        // Wait for the service to become running first, then stop it normally
                        service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running);
                        service.Stop();
                        break;

                    case System.ServiceProcess.ServiceControllerStatus.StopPending:
                        // Skip stopping if already stopping
                        break;
                    
                    default:
                        service.Stop();
                        break;
                }

                // Waits at most five minutes; a StopPending service only goes through this wait
                // and gets no new Stop request.
                service.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, DefaultProcessExecutionTimeout);
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                // WaitForStatus reports the timeout with System.ServiceProcess.TimeoutException,
                // which is caught before the general handler so the log names it as a timeout.
                Log($"Stopping {service.DisplayName} service timed out: {e}");
                return false;
            }
            catch (Exception e)when(e.IsNotFatal())
            {
                Log($"Stopping {service.DisplayName} service failed: {e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Bounds sc.exe and the service stop wait; the two-hour InitDbProcessExecutionTimeout is
        /// available to derived classes for longer runs.
        /// </summary>
        protected static readonly TimeSpan DefaultProcessExecutionTimeout = TimeSpan.FromMinutes(5);
        protected static readonly TimeSpan InitDbProcessExecutionTimeout = TimeSpan.FromHours(2);

        /// <summary>
        /// Password options shared with derived classes; NonAlphanumeric is set to Prohibit and
        /// every other option keeps its default.
        /// </summary>
        protected static readonly PasswordOptions PasswordOptions = new PasswordOptions
        {
            NonAlphanumeric = CharacterOption.Prohibit
        };
    }
}

/*
 * Asks the running server, over IPC remoting, to back up its databases, reaching it at the backup
 * address read from the settings service.
 */
namespace AcmAdminConsole
{
    using System;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;

    using CA.Core.ApplicationSettings;
    using WindowsClientApi.Common.IpcRemoteFacades.Acm;
    using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;

    /// <summary>
    /// Used to backup the ADM databses
    /// </summary>
    public static class Backup
    {
        public static void Execute()
        {
            // Gives the proxy below its IPC transport; registering it twice in one process throws.
            ChannelServices.RegisterChannel(new IpcChannel(), false);

            var backupInterface =
                (IDatabaseBackupFacade)Activator.GetObject(typeof(IDatabaseBackupFacade),
                    SettingsService.Get<IAcmServerIpcInterfaces>().BackupInterface);
            if (backupInterface == null)
            {
                Console.WriteLine("Failed to communicate with remote server.");
                return;
            }

            // The server is first contacted here, not at GetObject.
            backupInterface.BackupDatabases();
        }
    }
}

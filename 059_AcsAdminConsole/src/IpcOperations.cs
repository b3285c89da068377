/*
 * Asks a remote server, over .NET Remoting IPC, to back up its databases: Backup registers a
 * binary-formatted client channel, gets a proxy to the backup facade at the address held in
 * application settings, calls it, then unregisters the channel.
 */
using System;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;
using CA.Core.ApplicationSettings;
using WindowsClientApi.Common.IpcRemoteFacades.Acs;

namespace AcsAdminConsole
{
    public static class IpcOperations
    {
        public static void Backup()
        {
            var backupChannel = new IpcClientChannel("AcsAdminConsole_BackupChannel", new BinaryClientFormatterSinkProvider());
            ChannelServices.RegisterChannel(backupChannel, false);

            // Activator.GetObject only builds a proxy for the settings URL; no message reaches the
            // server until BackupDatabases is called.
            var facade = (IDatabaseBackupFacade)Activator.GetObject(typeof(IDatabaseBackupFacade), SettingsService.Get<IAcsServerIpcInterfaces>().BackupInterface);
            if (facade == null)
            {
                System.Console.WriteLine("Failed to communicate with remote server.");
                return;
            }
            facade.BackupDatabases();

            ChannelServices.UnregisterChannel(backupChannel);
        }
    }
}

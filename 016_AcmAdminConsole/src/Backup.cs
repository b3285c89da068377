/*
 * Asks the server to back up its databases over .NET remoting. It registers a client IPC channel,
 * gets a proxy for the backup facade at the address held by the registered IAcmServerIpcInterfaces
 * settings, and calls it.
 */
using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;

namespace AcmAdminConsole
{
    public static class Backup
    {
        public static void Execute()
        {
            ChannelServices.RegisterChannel(new IpcChannel(), false);

            var facade =
                (Acs.WellKnownObjects.RemoteFacades.Admin.IDatabaseBackupFacade)
                Activator.GetObject(
                    typeof (Acs.WellKnownObjects.RemoteFacades.Admin.IDatabaseBackupFacade),
                    CA.Core.ApplicationSettings.SettingsService.Get<WellKnownObjects.IpcInterfaceHelpers.Acm.IAcmServerIpcInterfaces>().BackupInterface);

            // A null proxy prints a message and returns normally, so the caller sees no exception.
            if (facade == null)
            {
                Console.WriteLine("Failed to communicate with remote server.");
                return;
            }

            facade.BackupDatabases();
        }
    }
}

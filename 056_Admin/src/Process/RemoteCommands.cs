/*
 * Exposes this process to local clients over .NET Remoting IPC so they can query its process id or
 * ask it to shut down. Setup opens a channel on the configured port, limited to the built-in Users
 * group, and registers this class as a singleton remote object. Teardown unregisters that channel.
 * The channel lives in a static field, so the instance serving a remote Shutdown call can tear
 * down the channel that another instance created in Setup.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using AdminRemoteInterface;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using Telvonex.UI.UIDispatcher;
using WellKnownObjects.IpcInterfaceHelpers.Admin;

namespace Admin.Process
{
    public class RemoteCommands : MarshalByRefObject, IRemoteCommands
    {
        private static IpcServerChannel serverChannel;
        private readonly IAdminIpcInterfaces ipcInterfaces;

        public RemoteCommands()
        {
            ipcInterfaces = SettingsService.Get<IAdminIpcInterfaces>();
        }

        public IAdminIpcInterfaces IpcInterfaces { get; set; }
        public IDispatcherService DispatcherService { get; set; }

        public void Setup()
        {
            // The group is found by its well-known SID and translated, because authorizedGroup
            // takes an account name, and that name varies with the system language.
            var iBuiltInUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            var localizedGroupName = iBuiltInUsersSid.Translate(typeof(NTAccount)).ToString();

            IDictionary props = new Hashtable
                                    {
                                        {"authorizedGroup", localizedGroupName},
                                        {"portName", ipcInterfaces.PortName},
                                        {"rejectRemoteRequests", true}
                                    };
            try
            {
                Log.Info("Creating IPC channel. Localized group name is {0}.", localizedGroupName);
                serverChannel = new IpcServerChannel(props, null);
                ChannelServices.RegisterChannel(serverChannel, false);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof (RemoteCommands),
                                                                   ipcInterfaces.AdminInterfaceName,
                                                                   WellKnownObjectMode.Singleton);
            }
            catch (RemotingException e)
            {
                // Registration fails when the port or service is already taken, which is treated
                // as another instance already running.
                throw new InvalidOperationException("Application already started", e);
            }
        }

        public void Teardown()
        {
            ChannelServices.UnregisterChannel(serverChannel);
        }

        public int GetProcessId()
        {
            return System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        public void Shutdown()
        {
            Log.Info("Shutting down application");
            Teardown();            

            var dispatcher = TryGetApplicationDispatcher();

            // A remote call arrives on a remoting thread, so shutdown is marshalled onto the
            // dispatcher's thread unless the call is already on it.
            if (dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                dispatcher.Invoke(() => System.Windows.Application.Current.Shutdown());
            }
        }

        /// <summary>
        /// Falls back to the calling thread's dispatcher when no WPF Application exists.
        /// </summary>
        private static System.Windows.Threading.Dispatcher TryGetApplicationDispatcher()
        {
            if (System.Windows.Application.Current != null)
            {
                return System.Windows.Application.Current.Dispatcher;
            }
            return System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }
    }
}

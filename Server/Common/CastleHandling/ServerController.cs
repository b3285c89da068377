using System;
using System.Threading;
using Castle.Windsor;
using Castle.Windsor.Configuration.Interpreters;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Server.Common.CastleHandling.Private;
using Server.Common.DatabaseHandling;
using Server.Common.DatabaseHandling.Upgrading;
using Server.Common.IpcChannel;
using Server.Common.IpcChannel.Private;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using WindowsClientApi.Admin;

namespace Server.Common.CastleHandling
{
    /// <summary>
    /// Start and stop of the ACM server (063_AcmService): a Castle Windsor container built from the kernel config,
    /// its WCF service components hosted on 127.0.0.1 at the port from the settings, and the IPC channel with the
    /// backup and status facades. (The program names it Server.Common.ServerController; it stands in this namespace
    /// because a Server.Common.ServerController would hide Server.Common.Private.ServerController in ServerInitializer.)
    /// </summary>
    public static class ServerController
    {
        private static readonly string[] ServerOptions = { "help", "startAsConsoleApp", "name=", "database=", "kernelConfig=", "SystemServer" };
        private static readonly object SyncRoot = new object();
        private static IWindsorContainer windsorContainer;
        private static WcfServiceHosts serviceHosts;
        private static IpcChannelHost ipcChannelHost;

        /// <summary>The addresses of the open WCF services; empty while the server is stopped.</summary>
        private static string[] ServiceAddresses
        {
            get
            {
                lock (SyncRoot)
                {
                    return serviceHosts == null ? new string[0] : serviceHosts.Addresses;
                }
            }
        }

        /// <summary>Throws CommandLineOptionException for an option the server does not know.</summary>
        public static CommandLineOptions GetCommandLineOptions(string[] args)
        {
            var options = new CommandLineOptions(args);
            options.SetOpts(ServerOptions);
            options.SetOpts(DevelopmentFeaturesConfiguration.GetAcceptableCommandLineArgs(TelvonexProductType.Server));
            options.Parse();
            return options;
        }

        /// <summary>Console mode: starts the server, runs until Enter (or the end of input) or Ctrl+C, then stops it.</summary>
        public static void StartAsExecutable(XmlInterpreter kernelConfigInterpreter, string[] args)
        {
            var options = GetCommandLineOptions(args);
            var productName = SettingsService.Get<IProductInformation>().ProductName;
            if (options.IsDefined("help"))
            {
                Console.WriteLine("{0} server", productName);
                Console.WriteLine("Options: help, name=<log name>, database=<main database file>, kernelConfig=<file>, SystemServer");
                return;
            }

            DevelopmentFeaturesConfiguration.Apply(args, TelvonexProductType.Server);
            Console.WriteLine("{0} server starting in console mode", productName);
            StartService(kernelConfigInterpreter);
            foreach (var address in ServiceAddresses)
            {
                Console.WriteLine("WCF service open: {0}", address);
            }

            Console.WriteLine("Press Enter or Ctrl+C to stop the server");
            using (var stop = new ManualResetEvent(false))
            {
                ConsoleCancelEventHandler onCancel = (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Console.CancelKeyPress += onCancel;
                var reader = new Thread(() =>
                {
                    Console.In.ReadLine();
                    stop.Set();
                }) { IsBackground = true };
                reader.Start();
                stop.WaitOne();
                Console.CancelKeyPress -= onCancel;
            }

            StopServer();
            Console.WriteLine("{0} server stopped", productName);
        }

        public static void StartService(XmlInterpreter kernelConfigInterpreter)
        {
            lock (SyncRoot)
            {
                if (windsorContainer != null)
                {
                    throw new InvalidOperationException("The server is already started");
                }

                Log.Info("Starting server");
                var container = new WindsorContainer(kernelConfigInterpreter);
                var hosts = new WcfServiceHosts(container, BaseAddress());
                var ipc = new IpcChannelHost(SettingsService.Get<IIpcChannelConfiguration>(), SettingsService.Get<IDatabaseBackupFacadeConfiguration>());
                try
                {
                    hosts.Open();
                    ipc.Open();
                }
                catch
                {
                    hosts.Close();
                    ipc.Close();
                    container.Dispose();
                    throw;
                }

                windsorContainer = container;
                serviceHosts = hosts;
                ipcChannelHost = ipc;
                ServiceResolver.Resolve<AcmUpgradeStatusWriterService>().Write(new DatabaseUpgradeStatus { Mode = DatabaseUpgradeMode.Done });
                Log.Info("Server started with {0} WCF services", hosts.Addresses.Length);
            }
        }

        public static void StopServer()
        {
            lock (SyncRoot)
            {
                if (windsorContainer == null)
                {
                    return;
                }

                Log.Info("Stopping server");
                serviceHosts.Close();
                ipcChannelHost.Close();
                windsorContainer.Dispose();
                serviceHosts = null;
                ipcChannelHost = null;
                windsorContainer = null;
                Log.Info("Server stopped");
            }
        }

        /// <summary>After a suspend the WCF services that faulted are opened again.</summary>
        public static void Resume()
        {
            lock (SyncRoot)
            {
                Log.Info("Server resuming");
                serviceHosts?.ReopenFaulted();
            }
        }

        public static void UnhandledExceptionReceiver(UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Unhandled exception (terminating: {0}): {1}", e.IsTerminating, e.ExceptionObject);
            if (e.IsTerminating)
            {
                StopServer();
            }
        }

        /// <summary>http://127.0.0.1:port/suffix/ with the port base from the registry, else the product's default.</summary>
        private static Uri BaseAddress()
        {
            var port = SettingsService.Get<IServerAdminSettings>().GetPortNumberBase() ?? SettingsService.Get<IServerDefaultValues>().DefaultRemotingBasePort;
            return new Uri(string.Format(System.Globalization.CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/{1}/", port, SettingsService.Get<IWcfSettings>().ProductSuffix));
        }
    }
}

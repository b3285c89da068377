/*
 * Hosts the request server as a Windows service. OnStart runs the server loop on a pool task and
 * ties its lifetime to a cancellation source, which OnStop and OnShutdown cancel and release. A
 * faulted loop or any unhandled exception ends the whole process with exit code 1.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using ClientService.Private;

namespace ClientService
{
    internal class Service : ServiceBase
    {
        public const string NameOfService = "AcsClientService";

        private CancellationTokenSource? cts;

        private IContainer components = null!;

        public Service()
        {
            InitializeComponent();
            ServiceName = NameOfService;
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                EventLogWriter.Debug("Service: Starting command");
                
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                cts = new CancellationTokenSource();

                // The server loop runs off the start thread, so OnStart returns without waiting
                // for requests.
                var requestServer = Task.Run(() => { RequestServer.RunRequestServer(cts.Token); });

                // Runs only if the loop ends by throwing, not when it ends after cancellation.
                requestServer.ContinueWith(e => { TerminateWithError(); }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted,
                    TaskScheduler.Default);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                EventLogWriter.Error($"Exception: {e}");
                throw;
            }
        }

        protected override void OnStop()
        {
            EventLogWriter.Debug("Service: Stopping, stop command");
            
            // Cancelling releases the loop's pipe wait; the source is then disposed and cleared,
            // so Dispose skips it later.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        protected override void OnShutdown()
        {
            EventLogWriter.Debug("Service: Stopping, system shutting down");
            
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            EventLogWriter.Error($"Service reported an Unhandled Exception: {e.ExceptionObject}");

            TerminateWithError();
        }

        private void TerminateWithError()
        {
            ExitCode = 1;
            Environment.Exit(1);
        }

        #region Infrastructure Stuff

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (cts != null)
            {
                cts.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// CanShutdown makes the service receive OnShutdown on system shutdown; the placeholder
        /// name set here is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            CanShutdown = true;
            ServiceName = "Not set";
        }

        #endregion
    }
}

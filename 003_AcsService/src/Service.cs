/*
 * Windows service host for the server. OnStart builds a server controller through
 * ServerInitializer with the shared registrations and starts it. OnStop and OnShutdown stop it,
 * and power events either resume it or refuse suspension. Starting and stopping each ask the
 * service control manager for two extra minutes. The controller field is set only in OnStart, so
 * the other handlers assume a successful start.
 */
using CA.Core.ApplicationSettings;
using CA.Core.Logging;
using CA.Core.Security;
using CA.Core.Telemetering;
using Server.Common;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using Log = Telvonex.Core.Logging.Log;

namespace AcsService
{
    /// <summary>
    /// Service
    /// </summary>
    public class Service : ServiceBase
    {
        /// <summary>
        /// Converted to 120,000 milliseconds when requesting extra time.
        /// </summary>
        public static readonly int MaxServerOperationTimeInMinutes = 2;
        private IServerController serverController;
        private System.ComponentModel.IContainer components;

        public Service()
        {
            this.InitializeComponent();
            // Replaces the "Not set" name from InitializeComponent, and needs Program to have
            // registered IProductInformation in SettingsService beforehand.
            this.ServiceName = SettingsService.Get<IProductInformation>().ProductName;
        }

        protected override void OnStart(string[] args)
        {
            Log.Info("ACS Service is starting");
            try
            {
                // Requested before the lengthy initialization so the start is not timed out while
                // the server builds.
                this.RequestAdditionalTime((int)TimeSpan.FromMinutes(MaxServerOperationTimeInMinutes).TotalMilliseconds);

                // A service starts with the system folder as its working directory; switching to
                // the application's base directory makes relative paths resolve next to the
                // executable.
                Environment.CurrentDirectory = AppContext.BaseDirectory;
                this.serverController = ServerInitializer.InitializeServerController(DependencyInjection.RegisterTypes);
                this.serverController.StartServer();
            }
            catch (ReflectionTypeLoadException ex)
            {
                Log.Fatal(ex);
                foreach (var loaderException in ex.LoaderExceptions)
                    Log.Error(loaderException);
                // Rethrowing reports the failed start to the service control manager.
                throw;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex);
                Log.Error(ex.StackTrace);
                // Only failures other than type-load errors are sent to telemetry.
                Telemetry.FatalException(TelemetryCategory.StartupError, ex);
                throw;
            }
        }

        protected override void OnStop()
        {
            this.RequestAdditionalTime((int)TimeSpan.FromMinutes(MaxServerOperationTimeInMinutes).TotalMilliseconds);
            Log.Info("ACS Service is stopping");
            this.serverController.StopServer();
        }

        /// <summary>
        /// Asks the service control manager for the extra time; Mono's service host has none to ask
        /// and does not implement the call, so there the service runs without it.
        /// </summary>
        private new void RequestAdditionalTime(int milliseconds)
        {
            // Because this method hides the base one with new, both calls in this class go through
            // this catch.
            try
            {
                base.RequestAdditionalTime(milliseconds);
            }
            catch (NotImplementedException)
            {
            }
        }

        protected override void OnShutdown()
        {
            Log.Info("ACS Service is shutting down");
            this.serverController.StopServer();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            Log.Info("Service power status is: {0}", powerStatus);
            switch (powerStatus)
            {
                case PowerBroadcastStatus.ResumeAutomatic:
                case PowerBroadcastStatus.ResumeCritical:
                case PowerBroadcastStatus.ResumeSuspend:
                    // Any of the three resume events resumes the controller.
                    this.serverController.Resume();
                    break;

                case PowerBroadcastStatus.Suspend:
                case PowerBroadcastStatus.QuerySuspend:
                    // Returning false refuses the suspend request, leaving the server running.
                    return false;

                default:
                    break;
            }

            // True is returned for resume events and any event not listed.
            return true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not use the code editor to modify the contents
        /// of this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanHandlePowerEvent = true;
            this.CanShutdown = true;
            this.ServiceName = "Not set";
        }
        #endregion
    }
}

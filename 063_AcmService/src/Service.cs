/*
 * Runs the server as a Windows service: the constructor keeps the parsed kernel configuration,
 * OnStart hands it to ServerController to start the server, and OnStop and OnShutdown stop the
 * server again. Resume power events call ServerController.Resume. Once OnStart has subscribed,
 * unhandled exceptions anywhere in the AppDomain are forwarded to ServerController.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using Castle.Windsor.Configuration.Interpreters;
using Server.Common;
using Server.Common.CastleHandling;
using Telvonex.Core.Logging;
using System.Configuration.Install;
using AcmConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;

namespace AcmService
{
    public class Service : ServiceBase
    {
        #region Constructor
        public Service(XmlInterpreter interpreter)
        {
            InitializeComponent();

            kernelConfigInterpreter = interpreter;

            // Replaces the placeholder name set in InitializeComponent; ProjectInstaller also
            // takes the installed service name from the ProductName of AcmProductInformation.
            ServiceName = SettingsService.Get<IProductInformation>().ProductName;
        }

        /// <summary>
        /// Used by OnStart, where 2 minutes becomes 120000 ms of extra start time requested from
        /// the service control manager.
        /// </summary>
        public static readonly int MaxServerStartupTimeInMinutes = 2;

        #endregion

        #region Service startup and shutdown

        protected override void OnStart(string[] args)
        {
            // Normal startup
            Log.Info("ACM Service is starting");

            try
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                RequestAdditionalTime((int)TimeSpan.FromMinutes(MaxServerStartupTimeInMinutes).TotalMilliseconds);
                string executablePath = Assembly.GetExecutingAssembly().Location;

                if (executablePath == null) throw new ArgumentException("Could not get filename");

                var fileInfo = new FileInfo(executablePath);

                // The working directory is set to the executable's folder before the server
                // starts, so relative paths resolve against that folder.
                Environment.CurrentDirectory = fileInfo.Directory.FullName;
                ServerController.StartService(kernelConfigInterpreter);
            }
            catch (ReflectionTypeLoadException err)
            {
                // A type load failure keeps its actual causes in LoaderExceptions, so each of them
                // is logged before the exception is rethrown.
                Log.Fatal(err);

                foreach (Exception ex in err.LoaderExceptions)
                {
                    Log.Error(ex);
                }

                // Rethrowing makes the service start fail, so the error reaches the service
                // control manager.
                throw;
            }
            catch (Exception err)
            {
                Log.Fatal(err);
                Log.Error(err.StackTrace);
                throw;
            }
        }


        protected override void OnStop()
        {
            // Normal shutdown
            Log.Info("ACM Service is stopping");

            // Same stop call as OnShutdown, which handles Windows shutdown instead of a stop
            // request.
            ServerController.StopServer();
            Log.Info("ACM Service after StopServer");
        }

        protected override void OnShutdown()
        {
            // Windows shutdown
            Log.Info("ACM Service is shutting down");
            ServerController.StopServer();
        }

        #endregion


        #region Overridden event handling methods of Windows service

        /// <summary>
        /// Returns false for Suspend and QuerySuspend and true for every other status, including
        /// unlisted ones. The three resume statuses call ServerController.Resume and then reach the
        /// final return true. Called only because InitializeComponent sets CanHandlePowerEvent.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            Log.Info("Service power status is: {0}", powerStatus);
            switch (powerStatus)
            {
                case PowerBroadcastStatus.QuerySuspendFailed:
                    return true;
                case PowerBroadcastStatus.ResumeAutomatic:
                    ServerController.Resume();
                    break;
                case PowerBroadcastStatus.ResumeCritical:
                    ServerController.Resume();
                    break;
                case PowerBroadcastStatus.ResumeSuspend:
                    ServerController.Resume();
                    break;
                case PowerBroadcastStatus.Suspend:
                    return false;
                case PowerBroadcastStatus.QuerySuspend:
                    return false;
                case PowerBroadcastStatus.BatteryLow:
                    return true;
                case PowerBroadcastStatus.PowerStatusChange:
                    return true;
                case PowerBroadcastStatus.OemEvent:
                    return true;
            }
            return true;
        }


        #endregion

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ServerController.UnhandledExceptionReceiver(e);
        }

        #region Service installation members

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            CanHandlePowerEvent = true;
            CanShutdown = true;
            ServiceName = "Not set";
        }

        #endregion Service installation members

        #region Private fields

        /// <summary>
        /// Set once in the constructor and passed to ServerController.StartService when the service
        /// starts.
        /// </summary>
        private readonly XmlInterpreter kernelConfigInterpreter;
        private IContainer components;

        #endregion Private fields
       
    }

}

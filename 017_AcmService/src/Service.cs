/*
 * Windows service shell that forwards service control events to the IServerController it receives
 * at construction. OnStart asks for extra start time, moves the working directory to the
 * executable's folder and starts the server. OnStop and OnShutdown both stop it, and power events
 * refuse suspension and resume the server after waking. The general handlers log each failure,
 * report it to telemetry and rethrow it so the service manager sees the error.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using AcmConfig.ApplicationSettings;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Telemetring;
using Server.Common;

#endregion

namespace AcmService
{
  public class Service : ServiceBase
  {
    #region Constructor

    public Service(IServerController serverController)
    {
      this.serverController = serverController;

      InitializeComponent();
      // This overrides the placeholder name set by InitializeComponent. It relies on
      // IProductInformation already being registered in SettingsService, which Program's settings
      // step does.
      ServiceName = SettingsService.Get<IProductInformation>().ProductName;
    }

    #endregion

    #region Public Methods

    protected override void OnStart( string[] args )
    {
      Log.Info( "ADM Service is starting" );
      try
      {
        // With MaxServerStartupTimeInMinutes at 2, this asks the service manager for 120000 ms
        // before the start is treated as hung.
        RequestAdditionalTime( (int)TimeSpan.FromMinutes( MaxServerStartupTimeInMinutes ).TotalMilliseconds );
        string executingAssemblyLocation = Assembly.GetExecutingAssembly().Location;
        Asserter.Requires( executingAssemblyLocation != null );
        var fileInfo = new FileInfo( executingAssemblyLocation );
        Asserter.Requires( fileInfo.Directory != null );
        // A Windows service starts with the system directory as its working directory, so relative
        // paths used by the server would otherwise resolve there rather than beside the
        // executable.
        Environment.CurrentDirectory = fileInfo.Directory.FullName;
        serverController.StartInWindowsServiceMode();
      }
      catch ( ReflectionTypeLoadException exc )
      {
        // LoaderExceptions holds the separate reasons why individual types failed to load, so each
        // one is logged on its own before the rethrow. This path sends no telemetry.
        Log.Fatal( exc );
        foreach ( var loaderException in exc.LoaderExceptions )
        {
          Log.Error( loaderException );
        }
        throw;      
      }
      catch ( Exception exc )
      {
        Log.Fatal( exc );
        Log.Error( exc.StackTrace );
        Telemetry.FatalException( TelemetryCategory.ApplicationError, exc );
        throw; 
      }
    }

    protected override void OnStop()
    {
      try
      {
        Log.Info( "ADM Service is stopping" );
        serverController.StopServer();
        Log.Info( "ADM Service after StopServer" );
      }
      catch ( Exception exc )
      {
        Log.Fatal( exc );
        Log.Error( exc.StackTrace );
        Telemetry.FatalException( TelemetryCategory.ApplicationError, exc );
        throw;
      }
    }

    protected override void OnShutdown() 
    {
      try
      {
        Log.Info( "ADM Service is shutting down" );
        // Machine shutdown stops the server the same way OnStop does; this callback only fires
        // because CanShutdown is set.
        serverController.StopServer();
      }
      catch ( Exception exc )
      {
        Log.Fatal( exc );
        Log.Error( exc.StackTrace );
        Telemetry.FatalException( TelemetryCategory.ApplicationError, exc );
        throw;      
      }
    }

    protected override bool OnPowerEvent( PowerBroadcastStatus powerStatus )
    {
      Log.Info( "Service power status is: {0}", powerStatus );

      switch ( powerStatus )
      {
          // Both suspend statuses return false, which refuses a suspend query.
          case PowerBroadcastStatus.QuerySuspend:
          case PowerBroadcastStatus.Suspend:
              return false;
          case PowerBroadcastStatus.ResumeAutomatic:
          case PowerBroadcastStatus.ResumeCritical:
          case PowerBroadcastStatus.ResumeSuspend:
              // Every resume kind calls Resume and acknowledges the event; other statuses, such as
              // power-status changes, just return true.
              serverController.Resume();
              return true;
        default:
          return true;
      }
    }

    #endregion

    #region Disposal

    protected override void Dispose( bool disposing )
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
    
    #region Component Designer Generated Code
    
    private void InitializeComponent()
    {
      CanHandlePowerEvent = true;
      CanShutdown = true;
      ServiceName = "Not set"; //Set in constructor
    }
    
    #endregion

    #region Member Variables

    private readonly IServerController serverController;
    private System.ComponentModel.IContainer components;
    public static readonly int MaxServerStartupTimeInMinutes = 2;

    #endregion
  }
}

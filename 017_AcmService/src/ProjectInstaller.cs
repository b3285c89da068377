/*
 * Installer class picked up by the installation tool through RunInstaller(true); it registers the
 * executable as a Windows service running as LocalSystem with delayed automatic start.
 * InitializeComponent builds the process and service installers and sets winmgmt as the base
 * dependency. The constructor then names the service from product information and appends
 * dependencies that depend on the Windows version.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using AcmConfig.ApplicationSettings;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.OS;
using CA.Core.Telemetring;
using Server.Common;

#endregion

namespace AcmService
{
  [RunInstaller(true)]
  public class ProjectInstaller : Installer
  {
    public ProjectInstaller()
    {
      InitializeComponent();

      var productInformation = new AcmProductInformation(TelvonexProductType.None);
      // Must match the name Service reads from IProductInformation, which is also built with
      // TelvonexProductType.None.
      serviceInstaller.ServiceName = productInformation.ProductName;

      // On XP the list gets both RasMan and HTTPFilter, on Server 2003 and Vista it gets RasMan
      // only, and on other versions it stays empty, which leaves only winmgmt.
      IList<string> additionalServiceDependencies = new List<string>();
      if ( WindowsVersion.IsXP || WindowsVersion.IsServer2003 || WindowsVersion.IsVista )
      {
        additionalServiceDependencies.Add( "RasMan" );
      }
      if ( WindowsVersion.IsXP )
      {
        additionalServiceDependencies.Add( "HTTPFilter" );
      }
      // Concat keeps the winmgmt entry set in InitializeComponent, so this must run after that
      // call.
      serviceInstaller.ServicesDependedOn =
        serviceInstaller.ServicesDependedOn.Concat( additionalServiceDependencies ).ToArray();
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer Generated Code

    private void InitializeComponent()
    {
      serviceProcessInstaller = new ServiceProcessInstaller();
      serviceInstaller = new ServiceInstaller();
      serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
      serviceProcessInstaller.Password = null;
      serviceProcessInstaller.Username = null;
      serviceInstaller.ServicesDependedOn = new[] { "winmgmt" };
      serviceInstaller.StartType = ServiceStartMode.Automatic;
      serviceInstaller.DelayedAutoStart = true;
      Installers.AddRange( new Installer[] { serviceProcessInstaller, serviceInstaller } );
    }

    #endregion

    private readonly IContainer components;
    private ServiceProcessInstaller serviceProcessInstaller;
    private ServiceInstaller serviceInstaller;
  }
}

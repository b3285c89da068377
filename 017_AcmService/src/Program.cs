/*
 * Starts the server process by handing ServerInitializer.StartServer three callbacks: one that
 * fills SettingsService, one that configures the dependency container, and one that wraps the
 * server controller in a Windows service. The settings step registers product information,
 * locations, default values, WCF settings, IPC channel configuration and backup facade
 * configuration, all derived from one AcmProductInformation built with TelvonexProductType.None.
 * The container step sets exclusion filters first, then scans the listed assemblies, then adds
 * report types and a single-instance product information explicitly. Service later reads its name
 * from the IProductInformation that the settings step registers.
 */
using System.Reflection;
using System.ServiceProcess;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using Telvonex.DependencyInjection;
using Telvonex.Core.Contracts;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.OS;
using CA.Core.FeatureToggling;
using CA.Core.Reflection;
using CA.Core.Telemetring;
using Server;
using Server.Common;
using Server.Common.IpcChannel;
using Server.Services.ServerReport;
using Server.Services.ServerReport.Private;
using Server.Common.DatabaseHandling;
using CA.Core.Threading;
using System.ServiceModel;
using WindowsClientApi.Common;
using WindowsClientApi.Common.IpcRemoteFacades.Acm;

namespace AcmService
{
  internal static class Program
  {
    /// <summary>
    /// Simple assembly names passed to RegisterAllTypesInAssemblies; an assembly left off this list
    /// is not scanned by that call, so its types appear in the container only if registered
    /// explicitly.
    /// </summary>
    private static readonly string[] UsedAssemblyNames = new[]
      {
        "Telvonex.Firmware",
        "Telvonex.Remoting",
        "Telvonex.MediaStreaming",
        "Telvonex.Net",
        "Telvonex.Vapix",
        "Telvonex.Onvif",
        "Telvonex.Telemetry",
        "Telvonex.SystemReport",
        "CA.Core",
        "Server",
        "WindowsClientApi",
        "DeviceCommunication",
        "HttpClientManagement",
        "AdmConfig",
        "AdmService"
      };

    private static void Main()
    {
      // StartServer receives the three methods as delegates rather than their results, so
      // StartServer decides when settings and types get registered and when the service object is
      // created.
      ServerInitializer.StartServer( TelvonexProduct.Acm, RegisterSettings, RegisterTypes, CreateService );
    }

    private static ServiceBase CreateService( IServerController serverController )
    {
      // The controller is passed through so that the service's lifecycle callbacks can start, stop
      // and resume the server.
      return new Service( serverController );
    }

    private static void RegisterSettings()
    {
      SettingsService.Init();

      // TelvonexProductType.None here matches ProjectInstaller, so the service name and settings
      // agree.
      var productInformation = new AcmProductInformation( TelvonexProductType.None );
      // Locations are built from the same productInformation instance, and the default values are
      // built from those locations, so all three agree on the product type.
      var locations = new AcmLocations( productInformation );
      SettingsService.Register<IProductInformation>( productInformation );
      SettingsService.Register<IServerAdminSettings>( new ServerRegistryAccessor( true ) );
      SettingsService.Register<ILocations>( locations );
      SettingsService.Register<IServerDefaultValues>( new AcmServerDefaultValues( locations ) );
      SettingsService.Register<IWcfSettings>( new AcmWcfSettings() );
      var interfaces = new AcmServerIpcInterfaces();
      // The channel takes its port name from an AcmServerIpcInterfaces instance, while the backup
      // facade takes the static BackupInterfaceName of the same class, so both names come from one
      // type.
      var config = new IpcChannelConfiguration( interfaces.PortName );
      var databaseFacadeConfig = new DatabaseBackupFacadeConfiguration( AcmServerIpcInterfaces.BackupInterfaceName );
      SettingsService.Register<IIpcChannelConfiguration>( config );
      SettingsService.Register<IDatabaseBackupFacadeConfiguration>( databaseFacadeConfig );
    }

    private static void RegisterTypes( ContainerBuilder builder )
    {
      // The filters are set before the assembly scan. Types carrying AcsOnlyAttribute are
      // excluded. A service contract is excluded only when it lacks AcmAttribute and sits in the
      // assembly that defines AcmAttribute. For example, an unmarked contract in that assembly is
      // dropped, but the same contract in another assembly is kept.
      builder.ExcludedTypes( typeof ( IStoppablePartialResult<> ) );
      builder.AddIsExcluded( t => t.HasAttribute( typeof ( AcsOnlyAttribute ) ) );
      builder.AddIsExcluded(
        t => t.HasAttribute( typeof ( ServiceContractAttribute ) ) && !t.HasAttribute( typeof ( AcmAttribute ) ) &&
             t.Assembly == typeof ( AcmAttribute ).Assembly );

     builder.RegisterAllTypesInAssemblies( UsedAssemblyNames );

      // Server reports
      builder.Register<AcmServerConfigurationSheet>();
      builder.Register<AdmServerReportService>();
      builder.Register<AcmConfigurationSheetService>();
      builder.Register<AcmServerStatusEventConfig>();
      // A second instance built with the same TelvonexProductType.None goes into the container as
      // a single instance, separate from the one held by SettingsService.
      var productInformation = new AcmProductInformation( TelvonexProductType.None );
      builder.RegisterAsSingleInstance<IProductInformation>( productInformation );
    }
  }
}

/*
 * Fills the container used by both ConsoleMode and Service. It first excludes the generic message
 * and request handler types and one thread runner service, then scans a fixed list of assemblies.
 * After that it adds providers for ILocations and HttpClientHandler, the server library's own
 * registrations, a status event config and a product information instance. Reflection type-load
 * failures are logged together with each loader exception; other non-fatal failures are logged. In
 * both cases the exception is rethrown.
 */
using Telvonex.Acs.ServiceApi.AsyncApi.Client;
using Telvonex.Acs.ServiceApi.AsyncApi.Channel;
using Telvonex.Acs.ServiceApi.AsyncApi.Client.RequestHandling;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using CA.Core.ApplicationSettings;
using Server.VideoSourceHandling.Recording;
using System;
using System.Net.Http;

namespace AcsService
{
    internal static class DependencyInjection
    {
        /// <summary>
        /// Assembly names handed to RegisterAllTypesInAssemblies below.
        /// </summary>
        private static readonly string[] UsedAssemblyNames =
        {
            "Telvonex.Firmware",
            "Telvonex.FfmpegMediaStreaming",
            "Telvonex.Remoting",
            "Telvonex.MediaStreaming",
            "Telvonex.FrameDecoding",
            "Telvonex.DeviceDiscovery",
            "Telvonex.Net",
            "Telvonex.Onvif",
            "Telvonex.Vapix",
            "Telvonex.Web",
            "Telvonex.Telemetry",
            "CA.Core",
            "AcsConfig",
            "Shared.VideoProcessing",
            "Server",
            "Server.Database",
            "DatabaseManagement",
            "WindowsClientApi",
            "ExternalApi",
            "Telvonex.Brividor.Windows",
            "Telvonex.Brividor.RecordingEngineAmp",
            "Telvonex.SystemReport",
            "Telvonex.BodyWorn.Swift"
        };

        internal static void RegisterTypes(ContainerBuilder builder)
        {
            try
            {
                Log.Debug("Registering types");

                // These exclusions are declared before the assembly scan they are meant to filter.
                builder.ExcludedTypes(typeof(IMessageHandler<,>), typeof(IRequestHandler<,,>));
                builder.ExcludedTypes(typeof(FilterThreadRunnerService));
                builder.RegisterAllTypesInAssemblies(UsedAssemblyNames);

                // ILocations is fetched from SettingsService, so Program.RegisterSettings must
                // already have registered a locations type before the container resolves it.
                builder.RegisterProvider<ILocations>(SettingsService.Get<ILocations>);
                // The provider lambda constructs a new HttpClientHandler each time it is invoked.
                builder.RegisterProvider(() => new HttpClientHandler());

                Server.DependencyInjection.RegisterTypes(builder);

                builder.Register<AcsConfig.ApplicationSettings.AcsServerStatusEventConfig>();

                // Built with the same product type that Program registers in SettingsService.
                var productInformation = new AcsConfig.ApplicationSettings.AcsProductInformation(CA.Core.TelvonexProductType.ACS);
                builder.RegisterAsSingleInstance<IProductInformation>(productInformation);
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                Log.Fatal("Problem loading types. {0}", ex);
                Log.Fatal("Loader exceptions:");
                // Each loader exception is logged on its own line, since they describe the
                // individual types that failed to load.
                foreach (var loaderException in ex.LoaderExceptions)
                    Log.Fatal("{0}", loaderException);

                throw;
            }
            catch (Exception aex) when (aex.IsNotFatal())
            {
                // Exceptions for which IsNotFatal is false skip this handler and propagate without
                // being logged here.
                Log.Fatal("Problem loading types. {0}", aex);

                throw;
            }
        }
    }
}

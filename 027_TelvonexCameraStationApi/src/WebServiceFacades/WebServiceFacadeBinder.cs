/*
 * Registers each injected web service facade with the web service initializer, then reports
 * startup telemetry. For every facade, BindAll finds the interfaces it implements that carry a
 * ServiceContractAttribute. It passes the concrete type, those contracts, the component name and
 * the facade's binding options to BindServiceType. Telemetry is sent once, after the loop.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.ServiceModel;
    using Components;
    using Server.Common;
    using Server.Common.Remoting;
    using Telvonex.Core.Logging;
    using CA.Core.Telemetering;

    public class WebServiceFacadeBinder : IWebServiceFacadeBinder {
        private readonly IWebServiceConfigurationService configurationService;
        private readonly IEnumerable<IWebServiceFacade> facades;
        private readonly IWebServiceInitializer webServiceInitializer;

        public WebServiceFacadeBinder(IWebServiceConfigurationService configurationService, IEnumerable<IWebServiceFacade> facades, IWebServiceInitializer webServiceInitializer) {
            this.configurationService = configurationService;
            this.facades = facades;
            this.webServiceInitializer = webServiceInitializer;
        }

        public void BindAll() {
            Log.Debug("Bind all");

            foreach (var facade in facades) {
                Type type = facade.GetType();
                // The filter keeps only service contract interfaces, so other interfaces the
                // facade implements are not exposed as endpoints.
                Type[] serviceContractTypes = facade.GetType().FindInterfaces(OnlyServiceContractsFilter, null);

                Log.Debug("Bind " + type.Name + " " + facade.ComponentName);
                webServiceInitializer.BindServiceType(type, serviceContractTypes, facade.ComponentName, facade.GetBindingOptions());
            }

            // Runs only after every facade has been bound, so an exception from BindServiceType
            // skips the telemetry.
            SendOldSdkTelemetry();
        }

        private static bool OnlyServiceContractsFilter(Type typeObj, object criteriaObj) {
            foreach (var attribute in typeObj.GetCustomAttributes(true)) {
                // Matches when the attribute's runtime type is ServiceContractAttribute or a type
                // it derives from.
                if (attribute.GetType().IsAssignableFrom(typeof(ServiceContractAttribute))) {
                    return true;
                }
            }
            return false;
        }

        private void SendOldSdkTelemetry() {
            // No event is sent when web services are disabled, whatever the SSL and metadata
            // exchange settings are.
            if (configurationService.WebServiceBindingConfiguration.UseWebServices) {
                bool exchange = configurationService.WebServiceBindingConfiguration.UseMetadataExchange;
                bool ssl = configurationService.WebServiceBindingConfiguration.UseSsl;

                // Invariant culture keeps the flags as "True" or "False" on every locale.
                Telemetry.Event(
                    TelemetryCategory.Acs, "OldSdkStartup", new Dictionary<TelemetryProperty, string>() {
                        {TelemetryProperty.UseSsl, ssl.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                        {TelemetryProperty.UseMetaDataExchange, exchange.ToString(System.Globalization.CultureInfo.InvariantCulture) }},
                false, false);
            }
        }
    }
}

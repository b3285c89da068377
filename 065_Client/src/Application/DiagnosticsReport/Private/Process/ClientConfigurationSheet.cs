/*
 * Builds the client's configuration sheet from two parts: an XSL template decoded from embedded
 * resource bytes, and XML content written by a series of creators that each receive this sheet as
 * their target. Static creators write the head, server list, proxy settings and modules. Injected
 * creators write system information, feature toggles and telemetry.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using CA.Core.Configuration;
using CA.Core.ConfigurationSheets;
using CA.Core.ConfigurationSheets.XmlCreator;
using CA.Core.SystemReport;
using Client.Application.DiagnosticsReport.Private.Process.XmlCreator;
using CA.Core.Text.FormattingTools;
using Client.Properties;
using System.Globalization;

namespace Client.Application.DiagnosticsReport.Private.Process
{
    internal class ClientConfigurationSheet : ConfigurationSheet
    {
        private readonly IProductInformation productInformation;
        private readonly ISystemInformationXmlCreator systemInformationXmlCreator;
        private readonly IFeatureToggleXmlCreator featureToggleXmlCreator;
        private readonly ITelemetryXmlCreator telemetryXmlCreator;

        public ClientConfigurationSheet(IProductInformation productInformation, ISystemInformationXmlCreator systemInformationXmlCreator, IFeatureToggleXmlCreator featureToggleXmlCreator, ITelemetryXmlCreator telemetryXmlCreator)
        {
            this.productInformation = productInformation;
            this.systemInformationXmlCreator = systemInformationXmlCreator;
            this.featureToggleXmlCreator = featureToggleXmlCreator;
            this.telemetryXmlCreator = telemetryXmlCreator;
        }

        /// <summary>
        /// Decodes the resource bytes again on every access; StreamReader detects the encoding from
        /// a byte order mark and otherwise assumes UTF-8.
        /// </summary>
        protected override string XslTemplate
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(Resources.ClientConfigurationSheetXslt)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Formatted with the invariant culture so the heading does not depend on the user's
        /// locale.
        /// </summary>
        private string Title => StringFormat.InvariantCulture("Client configuration sheet for {0}", this.productInformation.ProductUIName);

        /// <summary>
        /// The creators run synchronously in this order, which decides the order in which content
        /// is written; their return values are discarded and an already completed task is returned.
        /// </summary>
        protected override Task AddContentAsync()
        {
            // We are using the environment machine name as we have no way of getting the workstation name like in the server.
            _ = HeadXmlCreator.Generate(this, this.Title, Environment.MachineName);
            // Passes the current UI culture name, for example "en-US".
            _ = this.systemInformationXmlCreator.Generate(this, CultureInfo.CurrentUICulture.ToString());
            ServerListXmlCreator.Generate(this);
            ProxySettingsXmlCreator.Generate(this);
            _ = this.featureToggleXmlCreator.Generate(this);
            _ = this.telemetryXmlCreator.Generate(this);
            _ = ModuleXmlCreator.Generate(this);

            return Task.CompletedTask;
        }
    }
}

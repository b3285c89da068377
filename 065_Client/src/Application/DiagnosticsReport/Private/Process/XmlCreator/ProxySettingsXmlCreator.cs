/*
 * Adds a proxy section to a configuration sheet: Generate rejects a null sheet, logs, creates a
 * section named ProxySettings and fills it with the Internet options HTTP proxy address.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.Common;
using CA.Core.ConfigurationSheets;

namespace Client.Application.DiagnosticsReport.Private.Process.XmlCreator
{
    internal static class ProxySettingsXmlCreator
    {
        internal static void Generate(ConfigurationSheet document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            Log.Info("Adding proxy settings to configuration sheet XML");

            var section = document.AddSection("ProxySettings");

            AddIeProxySettings(section);
        }

        private static void AddIeProxySettings(ConfigurationSheetSection section)
        {
            var ieProxyUri = ProxyHelper.GetIeHttpProxyUri();
            // A missing proxy is written as the shared none value instead of being skipped, so the
            // row is always present.
            section.AddSetting("Internet options proxy", ieProxyUri == null ? ConfigurationSheetUtilities.NoneValue : ieProxyUri.AbsoluteUri);
        }
    }
}

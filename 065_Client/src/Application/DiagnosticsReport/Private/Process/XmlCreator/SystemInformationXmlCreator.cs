/*
 * Gathers client-specific facts and passes them to an injected core creator, which writes them
 * into a configuration sheet. The wrapper keeps no state beyond that creator, and each Generate
 * call builds fresh parameters and delegates at once.
 */
using System.IO;
using System.Reflection;
using Telvonex.Core.Contracts;
using CA.Core.ConfigurationSheets;
using CA.Core.OS;
using CA.Core.SystemReport;
using WindowsClientApi.Common.Versions;

namespace Client.Application.DiagnosticsReport.Private.Process.XmlCreator
{
    internal class SystemInformationXmlCreator : ISystemInformationXmlCreator
    {
        private readonly CA.Core.SystemReport.ISystemInformationXmlCreator systemInformationXmlCreator;

        public SystemInformationXmlCreator(CA.Core.SystemReport.ISystemInformationXmlCreator systemInformationXmlCreator)
        {
            this.systemInformationXmlCreator = systemInformationXmlCreator;
        }

        public void Generate(ConfigurationSheet document, IDotNetVersion dotNetVersion)
        {
            Parameter.RequiresNotNull(document);

            var programVersion = new ProgramVersion().ProtocolVersion;
            // The parameters, in order, are the Windows Forms product version, the protocol
            // version as text, the installed .NET version from the given dotNetVersion, and the
            // folder that holds the executing assembly.
            var systemInformationParameters = new SystemInformationParameters(
                System.Windows.Forms.Application.ProductVersion, programVersion.ToString(), dotNetVersion.GetInstalledVersion(), Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            systemInformationXmlCreator.Generate(document, systemInformationParameters);
        }
    }

    public interface ISystemInformationXmlCreator
    {
        void Generate(ConfigurationSheet document, IDotNetVersion dotNetVersion);
    }
}

/*
 * Names the system report executable for the tools tab as a fixed base name plus ".exe", passed
 * through Txt.I.
 */
using System.Diagnostics.CodeAnalysis;
using CA.Core.Text;

namespace AcmAdmin.UI.Tools
{
    using ServiceControl.UI.Tools;

    public class AcmToolsProvider : IToolsProvider
    {
        public string SystemReportToolName => Txt.I($"{"AdmSystemReport"}.exe");
    }
}

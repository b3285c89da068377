/*
 * Supplies the executable file name of the system report tool.
 */
using ServiceControl.UI.Tools;

namespace AcsServiceControl.UI.Tools
{
    public class AcsToolsProvider : IToolsProvider
    {
        public string SystemReportToolName => "AcsSystemReport.exe";
    }
}

/*
 * Exposes the name of the system report tool to its consumers.
 */
namespace ServiceControl.UI.Tools
{
    public interface IToolsProvider
    {
        string SystemReportToolName { get; }
    }
}

/*
 * Supplies the executable file name used for the system report tool.
 */
namespace AcsAdmin.UI.Tools
{
	using Admin.UI.Tools;

	public class AcsToolsProvider : IToolsProvider
	{
		public string SystemReportToolName => "AcsSystemReport.exe";
	}
}

/*
 * Supplies the resource key name of the toolbar icon style.
 */
namespace Client.Logs.WorkspaceLog.Private.UI.Themes.LogToolBar {
	public static class ToolBarIconStyleKeys {
		public static string ToolbarIconStyle {
			get {
				return "ToolbarIconStyle";
			}
		}
	}
}

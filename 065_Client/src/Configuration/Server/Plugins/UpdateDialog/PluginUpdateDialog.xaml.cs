/*
 * Window shell for the plugin update dialog; it only loads its markup.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Server.Plugins.UpdateDialog {
  public partial class PluginUpdateDialog : ChromeWindow {
    #region Constructor
    public PluginUpdateDialog() {
      InitializeComponent();
    }
    #endregion
  }
}

/*
 * Window shell for the plugin install dialog; it only loads its markup.
 */
using Client.Common.RenderWindow;

namespace Client.Configuration.Server.Plugins.InstallDialog {
  public partial class PluginInstallDialog : ChromeWindow {
    #region Constructor
    public PluginInstallDialog() {
      InitializeComponent();
    }
    #endregion
  }
}

/*
 * Backs the plugin install dialog: the user picks a plugin file and a target server, and OK is
 * enabled only once both are usable. Picking a file fills the full path, the bare file name and a
 * flag for a warning shown when the file's signature cannot be verified. The server list comes
 * from a provider delegate, limited to servers where the user's permissions allow managing the
 * system.
 */
using System;
using System.IO;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.UI.Controls.ServerSelection;

namespace Client.Configuration.Server.Plugins.InstallDialog {
  public class PluginInstallDialogViewModel : DialogViewModelBase {
    #region Private Fields

    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IViewService viewService;
    private readonly IPluginFileSignature pluginFileSignature;
    #endregion

    #region Constructor
    public PluginInstallDialogViewModel(IGeneralUserSettings generalUserSettings, IViewService viewService, IPluginFileSignature pluginFileSignature,
                                       DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider) {
      this.generalUserSettings = generalUserSettings;
      this.viewService = viewService;
      this.pluginFileSignature = pluginFileSignature;

      ServerSelectionControlParameters parameters = new ServerSelectionControlParameters(false,
        permissions => permissions.CanManageSystem);
      ServerSelectionViewModel = dialogServerSelectionViewModelProvider(parameters);
      
      SelectPluginFileCommand = new RelayCommand(SelectPluginFile);
    }
    #endregion

    #region Public Properties

    public string PluginPath {
      get { return Get<string>("PluginPath"); }
      set { Set(value, "PluginPath"); }
    }

    public string PluginPathFileName {
      get { return Get<string>("PluginPathFileName"); }
      set { Set(value, "PluginPathFileName"); }
    }

    public bool ShowPluginFileSignatureWarning {
      get { return Get<bool>("ShowPluginFileSignatureWarning"); }
      set { Set(value, "ShowPluginFileSignatureWarning"); }
    }
    #endregion

    #region Commands

    public ICommand SelectPluginFileCommand { get; }
    #endregion

    #region Public Properties

    public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }
    #endregion

    #region Methods

    protected override bool OnOkCanExecute(object parameter) {
      // OK needs a non-blank path and a server that is currently connected; a chosen file alone
      // does not enable it.
      return !String.IsNullOrWhiteSpace(PluginPath) && ServerSelectionViewModel.SelectedServerViewModel.IsConnected;
    }

    private void SelectPluginFile() {
      OpenPluginFileDialog openPluginFileDialog = new OpenPluginFileDialog(generalUserSettings, viewService);

      // If the file dialog is cancelled, none of the three properties change, so an earlier choice
      // stays.
      if(openPluginFileDialog.ShowOpenPluginFileDialog(this, out string pluginSelectedPath)) {
        PluginPath = pluginSelectedPath;
        PluginPathFileName = Path.GetFileName(PluginPath);
        // The warning flag is true when the chosen file cannot be verified, not when verification
        // ran and failed.
        ShowPluginFileSignatureWarning = !pluginFileSignature.IsVerifiable(PluginPath);
      }
    }
    #endregion
  }
}

/*
 * Backs the plugin update dialog, which only needs the user to pick a new plugin file. Picking a
 * file sets the full path, the bare file name and a flag that shows a warning when the file's
 * signature cannot be verified. It has no server selection, so OK depends on the chosen path
 * alone.
 */
using System;
using System.IO;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Server.Plugins.UpdateDialog {
  public class PluginUpdateDialogViewModel : DialogViewModelBase {
    #region Private Fields

    private readonly Client.Application.Settings.IGeneralUserSettings generalUserSettings;
    private readonly IViewService viewService;
    private readonly IPluginFileSignature pluginFileSignature;
    #endregion

    #region Constructor
    public PluginUpdateDialogViewModel(Client.Application.Settings.IGeneralUserSettings generalUserSettings, IViewService viewService,
                                      IPluginFileSignature pluginFileSignature) {
      this.generalUserSettings = generalUserSettings;
      this.viewService = viewService;
      this.pluginFileSignature = pluginFileSignature;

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

    #region Methods

    protected override bool OnOkCanExecute(object parameter) {
      // Unlike the install dialog, no server connection is checked; any non-blank path enables OK.
      return !String.IsNullOrWhiteSpace(PluginPath);
    }

    private void SelectPluginFile() {
      OpenPluginFileDialog openPluginFileDialog = new OpenPluginFileDialog(generalUserSettings, viewService);

      // When the file dialog is cancelled the earlier path, name and warning stay as they were.
      if(openPluginFileDialog.ShowOpenPluginFileDialog(this, out string pluginSelectedPath)) {
        PluginPath = pluginSelectedPath;
        PluginPathFileName = Path.GetFileName(PluginPath);
        // The warning is shown whenever the file cannot be verified, so an unsigned file can still
        // be chosen.
        ShowPluginFileSignatureWarning = !pluginFileSignature.IsVerifiable(PluginPath);
      }
    }
    #endregion
  }
}

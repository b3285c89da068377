/*
 * Edits one camera's image settings next to a live video preview and sends each change to the
 * server as soon as it is made. Two snapshots are kept: originalSettings as supplied and
 * lastAppliedSettings as last sent successfully. OriginalSettings must be set before any change
 * event, because HasChangedSettings and HasOriginalSettings both read lastAppliedSettings. When
 * the settings control reports values that differ from the last applied ones, a warning that can
 * be suppressed is shown, then the settings are sent. On cancel or failure, Settings is reset to a
 * copy of the last applied values. OK only closes the dialog with a true result, and Refresh
 * restarts the video.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Prism;
using Telvonex.UI;
using Client.Common.Cameras.Data;
using Client.Common.UI.Dialogs;
using Client.Configuration.Cameras.ImageConfiguration.Data;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Properties;

using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.Core.Logging;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  /// <summary>
  /// Interaction logic for ImageConfigurationDialog.xaml
  /// </summary>
  public partial class ImageConfigurationDialog
  {
    /// <summary>
    /// Quality of the preview stream, applied to the video control when the window loads.
    /// </summary>
    const QualityLevel VideoQualityLevel = QualityLevel.Medium;
    public static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(CameraDO), typeof(ImageConfigurationDialog));
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(ImageSettingsDO), typeof(ImageConfigurationDialog));
    public static readonly DependencyProperty CapabilitiesProperty = DependencyProperty.Register("Capabilities", typeof(ImageCapabilitiesDO), typeof(ImageConfigurationDialog));

    private readonly IImageConfiguration imageConfiguration;
    private ImageSettingsDO lastAppliedSettings;
    private ImageSettingsDO originalSettings;

    public ImageConfigurationDialog()
    {
      imageConfiguration = ServiceLocator.Get<IImageConfiguration>();

      InitializeComponent();
    }

    public bool HasOriginalSettings
    {
      get
      {
        // Compares the last applied settings, not the edited ones, with the original; after
        // changing a value and then applying its old value again, this is true once more.
        return lastAppliedSettings.Equals(OriginalSettings);
      }
    }

    public ImageSettingsDO OriginalSettings
    {
      get
      {
        return originalSettings;
      }
      set
      {
        originalSettings = value;
        // The snapshot is a clone, so it is a separate object from originalSettings and later
        // updates to it do not touch the original.
        lastAppliedSettings = (ImageSettingsDO)originalSettings.Clone();
      }
    }

    public CameraDO Camera
    {
      get { return (CameraDO)GetValue(CameraProperty); }
      set { SetValue(CameraProperty, value); }
    }

    public ImageSettingsDO Settings
    {
      get { return (ImageSettingsDO)GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    public ImageCapabilitiesDO Capabilities
    {
      get { return (ImageCapabilitiesDO)GetValue(CapabilitiesProperty); }
      set { SetValue(CapabilitiesProperty, value); }
    }

    private bool HasChangedSettings
    {
      // Checks against the last applied values, so a change event that repeats them sends nothing.
      get { return !lastAppliedSettings.Equals(Settings); }
    }

    private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - OK");
      DialogResult = true;
    }

    private void ExecuteRefresh(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Refresh");
      RestartVideoStream();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      WindowHelper.SetupResizing(this);
      cameraVideoControl.QualityLevel = VideoQualityLevel;
    }

    private void ImageSettingsControl_ImageSettingsChanged(object sender, EventArgs e)
    {
      if (HasChangedSettings)
      {
        // The task is not awaited; it is handed to FailOnFaulted.
        SetSettingsAsync(Settings).FailOnFaulted();
      }
    }

    async Task SetSettingsAsync(ImageSettingsDO settings)
    {
      bool success = true;

      // The assignment inside the condition is deliberate: cancelling the warning sets success to
      // false, skips the server call and leads to the revert below.
      if (success = DisplayChangeSettingsWarning())
      {
        // The edited settings are sent together with the dialog's current capabilities.
        success = await imageConfiguration.SetImageConfigurationAsync(this, Camera.ServerId, Camera.Id.Value, new ImageConfigurationDO { Settings = settings, Capabilities = Capabilities }, false);
        if (success)
        {
          // Stores a clone so later edits to Settings cannot change the snapshot.
          lastAppliedSettings = (ImageSettingsDO)settings.Clone();
        }
      }

      if (!success)
      {
        // Assigning a clone puts the last applied values back in the bound control; if that raises
        // a change event again, HasChangedSettings is false and nothing is sent.
        Settings = (ImageSettingsDO)lastAppliedSettings.Clone();
      }
    }

    private bool DisplayChangeSettingsWarning()
    {
      bool displayDialog = true;
      var doNotShowAgainList = Client.Properties.Settings.Default.DoNotShowAgainElements;
      // The warning is shown only while it is not suppressed; if it is suppressed, the method
      // returns true without asking.
      if (!doNotShowAgainList.IsImageConfigurationSettingsWarningSuppressed)
      {
        var doNotShowDlg = new DoNotShowThisAgainDialog();
        MessageBoxResult result = doNotShowDlg.ShowDialog(this, Client.Properties.Resources.ImageConfigurationDialog_ChangeSettingsWarning, Title, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.OK);
        displayDialog = result == MessageBoxResult.OK;

        // The checkbox state is stored whether the user chose OK or Cancel, so ticking it and
        // cancelling still suppresses later warnings.
        doNotShowAgainList.IsImageConfigurationSettingsWarningSuppressed = doNotShowDlg.DoNotShowThisDialogAgain;
      }

      return displayDialog;
    }

    private void RestartVideoStream()
    {
      cameraVideoControl.Refresh();
    }
  }
}

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Cameras.ImageConfiguration.Data;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Properties;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
    /// <summary>View model for presenting <see cref="ImageConfigurationDialog"/>.</summary>
    public class ImageConfigurationDialogViewModel : WindowViewModelBase
    {
        private readonly IImageConfiguration imageConfiguration;
        private readonly IGeneralUserSettings generalUserSettings;

        /// <summary>
        /// Tracks what was last sent to the camera successfully. It is compared against Settings to
        /// skip calls that change nothing.
        /// </summary>
        private ImageSettingsDO lastAppliedSettings;
        /// <summary>
        /// Baseline used by revert-and-cancel to restore the camera.
        /// </summary>
        private ImageSettingsDO originalSettings;

        /// <summary>Initializes a new instance of the <see cref="ImageConfigurationDialogViewModel"/> class.</summary>
        public ImageConfigurationDialogViewModel(IImageConfiguration imageConfiguration, IGeneralUserSettings generalUserSettings)
        {
            this.imageConfiguration = imageConfiguration;
            this.generalUserSettings = generalUserSettings;
            this.ImageSettingsChangedCommand = new RelayCommand(this.ImageSettingsChanged);
            this.RefreshCommand = new RelayCommand(() =>
            {
                Log.Info("ControlEvent - Refresh");
                this.VideoControl?.Refresh();
            });
            this.RevertAndCancelCommand = new RelayCommand(() =>
            {
                // The revert is started without awaiting it, so the close command runs before the
                // camera call completes.
                this.ExecuteRevertAndCancel();
                this.CloseCommand.Execute(null);
            });
        }

        /// <summary>Gets if current image server settings is the same as the original server settings.</summary>
        public bool HasOriginalSettings => this.lastAppliedSettings.Equals(this.OriginalSettings);

        /// <summary>
        /// Gets or sets the original image server settings for the camera.
        /// </summary>
        public ImageSettingsDO OriginalSettings
        {
            get { return this.originalSettings; }
            set
            {
                this.originalSettings = value;
                // The clone keeps later updates of the last applied settings from altering the
                // original. OriginalSettings must be set before either equality property is read,
                // and a null value throws here.
                this.lastAppliedSettings = this.originalSettings.Clone() as ImageSettingsDO;
            }
        }

        /// <summary>
        /// Gets or sets the camera the video configuration settings are related to.
        /// </summary>
        public CameraModel Camera
        {
            get { return this.Get<CameraModel>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets the video control used for the camera live view.
        /// </summary>
        public CameraVideoControl VideoControl
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the video configuration settings for the camera.
        /// </summary>
        public ImageSettingsDO Settings
        {
            get { return this.Get<ImageSettingsDO>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the video configuration (driver) capabilities of the camera.
        /// </summary>
        public ImageCapabilitiesDO Capabilities
        {
            get { return this.Get<ImageCapabilitiesDO>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the command used to signal that some of the camera's video settings have been changed by the operator.
        /// </summary>
        public ICommand ImageSettingsChangedCommand { get; set; }

        /// <summary>
        /// Gets the command used to refresh the current camera feed.
        /// </summary>
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// Gets the command used to revert to any pre-captured video settings, cancelling the the camera view.
        /// </summary>
        public ICommand RevertAndCancelCommand { get; private set; }

        /// <summary>Gets if current image settings have changed since last applied.</summary>
        private bool HasChangedSettings => !this.lastAppliedSettings.Equals(this.Settings);

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            // The camera feed view is created when this method is called.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                // ContextIdle delays the lookup until the view has been laid out and the feed
                // control exists. Until then VideoControl is null, which is why Refresh uses a
                // null-conditional call.
                this.VideoControl = DataBindingHelper.FindChild<CameraVideoControl>(this.View.Element);
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            base.OnLoaded();
        }

        private void ExecuteRevertAndCancel()
        {
            // Only sends the original settings when the camera differs from them. This also avoids
            // a warning when nothing was changed.
            if (!this.HasOriginalSettings)
            {
                this.SetSettingsAsync(this.OriginalSettings).FailOnFaulted();
            }
        }

        private void ImageSettingsChanged()
        {
            // Repeated change notifications with no real difference cause neither a warning nor a
            // camera call.
            if (!this.HasChangedSettings)
            {
                return;
            }

            this.SetSettingsAsync(this.Settings).FailOnFaulted();
        }

        private async Task SetSettingsAsync(ImageSettingsDO settings)
        {
            // Declining the warning discards the edit and shows the last applied settings again.
            if (this.DisplayChangeSettingsWarning() == false)
            {
                // A clone is assigned so that later UI edits cannot change lastAppliedSettings
                // through a shared reference.
                this.Settings = this.lastAppliedSettings.Clone() as ImageSettingsDO;
                return;
            }

            // View.Element must be a Window, both here and for the warning dialog.
            var setImageConfigurationResult = await this.imageConfiguration.SetImageConfigurationAsync(
                (Window)this.View.Element,
                this.Camera.ServerId,
                this.Camera.Id.Value,
                new ImageConfigurationDO { Settings = settings, Capabilities = this.Capabilities },
                false);

            if (setImageConfigurationResult)
            {
                // Settings were changed, record settings as current settings.
                this.lastAppliedSettings = settings.Clone() as ImageSettingsDO;
            }
            else
            {
                // Settings were reverted, revert display to current settings.
                this.Settings = this.lastAppliedSettings.Clone() as ImageSettingsDO;
            }
        }

        /// <summary>
        /// Show a warning that the driver settings can't be restored after certain settings is changed in the driver.
        /// And save setting if user don't want see the warning again.
        /// </summary>
        /// <returns>True if user want to continue.</returns>
        private bool DisplayChangeSettingsWarning()
        {
            // When the warning is suppressed, changes go through without asking.
            bool result = true;
            var doNotShowAgainList = this.generalUserSettings.DoNotShowAgainElements;
            if (!doNotShowAgainList.IsImageConfigurationSettingsWarningSuppressed)
            {
                var window = (Window)this.View.Element;
                var dialog = new DoNotShowThisAgainDialog();
                var messageBoxResult = dialog.ShowDialog(window, Resources.ImageConfigurationDialog_ChangeSettingsWarning, string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                result = messageBoxResult == MessageBoxResult.OK;
                // The choice is stored whether the user pressed OK or Cancel.
                doNotShowAgainList.IsImageConfigurationSettingsWarningSuppressed = dialog.DoNotShowThisDialogAgain;
            }

            return result;
        }
    }
}

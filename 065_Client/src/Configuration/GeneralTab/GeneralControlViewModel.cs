/*
 * Collects sixteen separately built command objects, one for each configuration area, and exposes
 * each one as a read-only ICommand property of a view model. The commands come in through the
 * constructor as their concrete types and are stored once in readonly fields. Each getter hands
 * its command out unchanged, so the view model holds no other state and runs no logic of its own.
 * What happens when a command fires is decided entirely inside each command class, not here.
 */
namespace Client.Configuration.GeneralTab
{
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    using Client.Configuration.GeneralTab.Private;
    using Client.Configuration.Workspace;

    public class GeneralControlViewModel : ViewModelBase, IGeneralControlViewModel, IConfigurationItem
    {
        /// <summary>
        /// These are typed as ICommand rather than the concrete command classes, so after
        /// construction only the command interface is used. None of these fields is reassigned
        /// after the constructor.
        /// </summary>
        private readonly ICommand camerasCommand;
        private readonly ICommand deviceCommand;
        private readonly ICommand mediaProfilesCommand;
        private readonly ICommand recordingSettingsCommand;
        private readonly ICommand eventConfigurationCommand;
        private readonly ICommand systemAlarmCommand;
        private readonly ICommand userPermissionCommand;
        private readonly ICommand recordingStorageCommand;
        private readonly ICommand scheduledExportCommand;
        private readonly ICommand ioSettingsCommand;
        private readonly ICommand schedulesCommand;
        private readonly ICommand licensesCommand;
        private readonly ICommand customizeCommand;
        private readonly ICommand hotkeysDeviceSelectionCommand;
        private readonly ICommand ptzSettingsCommand;
        private readonly ICommand imageConfigurationCommand;

        /// <summary>
        /// The parameters are listed in a different order from the assignments below. When adding
        /// or removing a command, match each parameter to its field by name, not by position. No
        /// argument is checked, so a null passed in here comes back out later as a null command
        /// property.
        /// </summary>
        public GeneralControlViewModel(
            ExecuteCamerasCommand camerasCommand,
            ExecuteCustomizeCommand customizeCommand,
            ExecuteDevicesCommand deviceCommand,
            ExecuteEventConfigurationCommand eventConfigurationCommand,
            ExecuteHotkeysDeviceSelectionCommand hotkeysDeviceSelectionCommand,
            ExecuteImageConfigurationCommand imageConfigurationCommand,
            ExecuteIOSettingsCommand ioSettingsCommand,
            ExecuteLicensesCommand licensesCommand,
            ExecuteMediaProfilesCommand mediaProfilesCommand,
            ExecutePtzSettingsCommand ptzSettingsCommand,
            ExecuteRecordingSettingsCommand recordingSettingsCommand,
            ExecuteRecordingStorageCommand recordingStorageCommand,
            ExecuteScheduledExportCommand scheduledExportCommand,
            ExecuteSchedulesCommand schedulesCommand,
            ExecuteSystemAlarmCommand systemAlarmCommand,
            ExecuteUserPermissionsCommand userPermissionCommand)
        {
            this.camerasCommand = camerasCommand;
            this.deviceCommand = deviceCommand;
            this.mediaProfilesCommand = mediaProfilesCommand;
            this.recordingSettingsCommand = recordingSettingsCommand;
            this.eventConfigurationCommand = eventConfigurationCommand;
            this.systemAlarmCommand = systemAlarmCommand;
            this.userPermissionCommand = userPermissionCommand;
            this.recordingStorageCommand = recordingStorageCommand;
            this.scheduledExportCommand = scheduledExportCommand;
            this.ioSettingsCommand = ioSettingsCommand;
            this.schedulesCommand = schedulesCommand;
            this.licensesCommand = licensesCommand;
            this.customizeCommand = customizeCommand;
            this.hotkeysDeviceSelectionCommand = hotkeysDeviceSelectionCommand;
            this.ptzSettingsCommand = ptzSettingsCommand;
            this.imageConfigurationCommand = imageConfigurationCommand;
        }

        /// <summary>
        /// Every call returns the same instance, so anything reading this property sees one command
        /// object for the whole life of the view model.
        /// </summary>
        public ICommand CamerasCommand
        {
            get
            {
                return this.camerasCommand;
            }
        }

        public ICommand DeviceCommand
        {
            get
            {
                return this.deviceCommand;
            }
        }

        public ICommand MediaProfilesCommand
        {
            get
            {
                return this.mediaProfilesCommand;
            }
        }

        public ICommand RecordingSettingsCommand
        {
            get
            {
                return this.recordingSettingsCommand;
            }
        }

        public ICommand EventConfigurationCommand
        {
            get
            {
                return this.eventConfigurationCommand;
            }
        }

        public ICommand SystemAlarmCommand
        {
            get
            {
                return this.systemAlarmCommand;
            }
        }

        /// <summary>
        /// The public name is plural while the backing field and constructor parameter are
        /// singular. All three refer to the same command object.
        /// </summary>
        public ICommand UserPermissionsCommand
        {
            get
            {
                return this.userPermissionCommand;
            }
        }

        public ICommand RecordingStorageCommand
        {
            get
            {
                return this.recordingStorageCommand;
            }
        }

        public ICommand ScheduledExportCommand
        {
            get
            {
                return this.scheduledExportCommand;
            }
        }

        public ICommand IOSettingsCommand
        {
            get
            {
                return this.ioSettingsCommand;
            }
        }

        public ICommand SchedulesCommand
        {
            get
            {
                return this.schedulesCommand;
            }
        }

        public ICommand LicensesCommand
        {
            get
            {
                return this.licensesCommand;
            }
        }

        public ICommand CustomizeCommand
        {
            get
            {
                return this.customizeCommand;
            }
        }

        public ICommand HotkeysDeviceSelectionCommand
        {
            get
            {
                return this.hotkeysDeviceSelectionCommand;
            }
        }

        public ICommand PtzSettingsCommand
        {
            get
            {
                return this.ptzSettingsCommand;
            }
        }
        /// <summary>
        /// Like the other properties, this one just returns the command injected through the
        /// constructor.
        /// </summary>
        public ICommand ImageConfigurationCommand
        {
            get
            {
                return this.imageConfigurationCommand;
            }
        }
    }
}

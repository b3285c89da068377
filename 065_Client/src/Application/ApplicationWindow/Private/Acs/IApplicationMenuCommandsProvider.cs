/*
 * Factory contract for the Acs variant's application menu commands. Each method returns a WPF
 * ICommand for one menu entry, covering connections, manual recording, cameras, media profiles,
 * events, alarms, storage, scheduled export, PTZ, I/O, schedules, SMTP, licences, hotkeys, support
 * sheets and firmware. It has the same name as the Acm interface but declares a different and
 * larger set of methods, so an implementation of one does not satisfy the other. The Acm and Acs
 * namespaces are the only thing that tells the two apart.
 */
namespace Client.Application.ApplicationWindow.Private.Acs
{
    using System.Windows.Input;

    public interface IApplicationMenuCommandsProvider
    {
        /// <summary>
        /// Like the Acm provider, these methods take no arguments, so commands get their context
        /// from the implementer.
        /// </summary>
        ICommand CreateNewConnectionCommand();
        ICommand CreateServerListsCommand();
        ICommand CreateShowServerStatusDialogCommand();
        ICommand CreateDisconnectAllCommand();
        ICommand CreateExitCommand();
        ICommand CreateManualRecordingCommand();
        ICommand CreateIoMonitorCommand();
        ICommand CreateAddEditCamerasCommand();
        ICommand CreateMediaProfilesCommand();
        ICommand CreateRecordingSettingsCommand();
        ICommand CreateEventConfigurationCommand();
        ICommand CreateSystemAlarmCommand();
        ICommand CreateUserPermissionsCommand();
        ICommand CreateRecordingStorageCommand();
        ICommand CreateScheduledExportCommand();
        ICommand CreateImageConfigurationCommand();
        ICommand CreateAddPtzSettingsCommand();
        ICommand CreateIoSettingsCommand();
        ICommand CreateSchedulesCommand();
        ICommand CreateAddEditAuxDeviceCommand();
        ICommand CreateMyCalmeLixmand();
        ICommand CreateLogSettingsCommand();
        ICommand CreateSmtpServersCommand();
        ICommand CreateLicensesCommand();
        ICommand CreateHotkeysCommand();
        ICommand CreateCustomizeCommand();
        ICommand CreateOnlineSupportCommand();
        ICommand CreateClientConfigurationSheetCommand();
        ICommand CreateServerConfigurationSheetCommand();
        ICommand CreateSystemReportCommand();
        ICommand CreateAssignedHotkeysCommand();
        ICommand CreateAboutCommand();
        ICommand CreateUpgradeFirmwareSettingsCommand();
    }
}

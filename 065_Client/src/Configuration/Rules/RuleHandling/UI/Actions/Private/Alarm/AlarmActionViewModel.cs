/*
 * Edits a raise-alarm rule action, which has a required title and an optional alarm procedure file
 * that is uploaded to and previewed from the server through IAlarm. InitializeInternalAsync must
 * run first, because it sets AlarmAction and the procedure checkbox state that the commands and
 * TryGetAndValidateAsync read. The ShowAlarmProcedure checkbox enables both commands. Uploading
 * stores the returned procedure on AlarmAction. Validation demands a procedure when the box is
 * ticked, and drops it after the user confirms when the box is cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Alarms;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using CA.Core.Properties;
using Microsoft.Win32;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using MessageBox = System.Windows.MessageBox;
using ActionType = WindowsClientApi.Services.RuleHandling.Actions.ActionType;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Alarm;

internal class AlarmActionViewModel : StandardSelectableActionViewModelBase
{
    /// <summary>
    /// The limit goes both to the file-size rule and into its too-big message, so the text and the
    /// check agree.
    /// </summary>
    private const int MaxFileSize = 50;

    private readonly IViewService viewService;
    private readonly IAlarm alarm;

    /// <summary>
    /// Static, so every instance shares the last uploaded path, and the open-file dialog starts
    /// there next time.
    /// </summary>
    private static string lastFileName;

    public AlarmActionViewModel(IViewService viewService, IAlarm alarm)
        : base(Resources.SelectActionsDialog_RaiseAlarm, Resources.SelectActionsDialog_RaiseAlarm, Resources.SelectActionsDialog_RaiseAlarmActionDescription, ActionType.RaiseAlarm, "raise_alarm",
              UserInteractionTelemetryResources.RaiseAlarm,"create-raise-alarm-actions")
    {
        this.viewService = viewService;
        this.alarm = alarm;

        UploadCommand = new RelayCommandAsync(UploadAsync, () => ShowAlarmProcedure);
        // Preview needs the checkbox ticked and a procedure already set, either loaded with the
        // edited action or uploaded.
        PreviewCommand = new RelayCommandAsync(PreviewAsync, () => ShowAlarmProcedure && (AlarmAction?.AlarmProcedure != null));

        RegisterValidators(() => AlarmActionTitle,
            new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterTitle));
    }

    public AlarmActionModel AlarmAction
    {
        get => Get<AlarmActionModel>();
        set => Set(value);
    }

    public ICommand UploadCommand { get; }

    public ICommand PreviewCommand { get; }

    public bool ShowAlarmProcedure
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Forwards to AlarmAction.Title so the title validator registered in the constructor can bind
    /// to this view model; before AlarmAction exists it returns null and stores nothing.
    /// </summary>
    public string AlarmActionTitle
    {
        get => AlarmAction?.Title;
        set
        {
            if (AlarmAction != null)
            {
                AlarmAction.Title = value;
            }

            OnPropertyChanged(nameof(AlarmActionTitle));
        }
    }

    public override async Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
    {
        if (!Validate())
        {
            return (false, AlarmAction);
        }

        /*
         * Controll if alarm procedure should be removed
         */
        if (!ShowAlarmProcedure)
        {
            // Clearing the checkbox while a procedure file is attached asks for confirmation.
            // Cancel returns invalid and leaves the procedure in place; OK falls through and
            // discards it.
            if (AlarmAction.AlarmProcedure != null && !string.IsNullOrEmpty(AlarmAction.AlarmProcedure.FileName))
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.AlarmActionDialog_AlarmProcedure_Removed, Name,
                    MessageBoxButton.OKCancel, MessageBoxImage.Warning, UserInteractionTelemetryResources.AlarmProcedureNoLongerActive);
                if (result != MessageBoxResult.OK)
                {
                    return (false, AlarmAction);
                }
            }

            // Reached after OK or when no file name was set, so an unticked box always saves the
            // action without a procedure.
            AlarmAction.AlarmProcedure = null;
        }
        else if (AlarmAction.AlarmProcedure == null || (AlarmAction.AlarmProcedure != null && string.IsNullOrEmpty(AlarmAction.AlarmProcedure.FileName)))
        {
            // The box is ticked but there is no procedure, or its file name is empty, so the user
            // is told and the action stays invalid.
            viewService.ShowMessageBoxWithTelemetry(this, Resources.AlarmActionDialog_AlarmProcedure_Not_Specified, Name,
                MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.AlarmProcedureNotSpecified);
            return (false, AlarmAction);
        }

        return (true, AlarmAction);
    }

    protected override bool OnValidate() => DataBindingHelper.ValidateAndUpdate(false, View.Element);

    protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel modelToEdit,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
    {
        // Edits the passed model in place when it is an alarm action; otherwise starts a new one
        // for this server.
        AlarmAction = modelToEdit as AlarmActionModel
                      ?? new AlarmActionModel(null, null, ServerId);

        /*
         * Controll if alarm procedure checkbox should be enabled
         */
        ShowAlarmProcedure = AlarmAction.AlarmProcedure != null;

        OnPropertyChanged(nameof(AlarmActionTitle));

        // Asks WPF to requery CanExecute on both commands, since they depend on the newly set
        // checkbox and procedure.
        CommandManager.InvalidateRequerySuggested();

        return Task.CompletedTask;
    }

    private bool ValidateFileSize(string fileName)
    {
        var fileSizeValidationRule = new FileSizeValidationRule
        {
            FileDoesNotExistMessage = Resources.ValidationRuleMessage_FileDoesNotExist,
            FileTooBigMessage = Resources.ValidationRuleMessage_FileTooBig.FormatUI(MaxFileSize),
            MaxFileSize = MaxFileSize
        };

        // The rule checks that the file exists and fits under MaxFileSize; on failure its error
        // text is shown with the InvalidFileSize telemetry tag.
        if (fileSizeValidationRule.Validate(fileName, CultureInfo.CurrentCulture) == ValidationResult.ValidResult)
        {
            return true;
        }

        viewService.ShowMessageBoxWithTelemetry(this, fileSizeValidationRule.Validate(fileName, CultureInfo.CurrentCulture).ErrorContent.ToString(), Name,
            MessageBoxButton.OK, MessageBoxImage.Error, UserInteractionTelemetryResources.InvalidFileSize);
        return false;
    }

    private async Task UploadAsync()
    {
        // Dialogs are owned by the window hosting this view, or by the main window if no owner is
        // found.
        var parent = View.FindOwner() ?? System.Windows.Application.Current.MainWindow;
        var dialog = new OpenFileDialog
        {
            FileName = lastFileName,
            RestoreDirectory = true,
            Filter = Resources.AlarmActionDialog_SupportedFileTypes
        };

        // The upload only goes ahead once a file is chosen and passes the size check.
        if (dialog.ShowDialog() == true && ValidateFileSize(dialog.FileName))
        {
            var fileName = System.IO.Path.GetFileName(dialog.FileName);
            // Only the bare file name is sent as the name, and the full path is the local source.
            // A null result leaves the current procedure unchanged.
            var alarmProcedure = await alarm.UploadAlarmProcedureAsync(parent, ServerId, fileName, dialog.FileName);
            if (alarmProcedure != null)
            {
                AlarmAction.AlarmProcedure = alarmProcedure;
            }

            // Remembered even when the upload returned nothing, so the next dialog reopens at this
            // file.
            lastFileName = dialog.FileName;
        }
    }

    private async Task PreviewAsync()
    {
        var parent = View.FindOwner() ?? System.Windows.Application.Current.MainWindow;

        // Fetches the procedure to a local path first, then shows it in a modal dialog titled with
        // the action's title.
        var localAlarmProcedurePath = await alarm.DownloadAlarmProcedureAsync(parent, ServerId, AlarmAction.AlarmProcedure);

        var dialog = new AlarmProcedureDialog
        {
            AlarmProcedure = AlarmAction.AlarmProcedure,
            LocalFilePath = localAlarmProcedurePath,
            Owner = parent,
            Title = string.Format(CultureInfo.CurrentCulture, Resources.AlarmProcedureDialog_Title, AlarmAction.Title)
        };

        dialog.ShowDialog();
    }
}

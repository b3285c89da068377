/*
 * The page reads from the wizard state whether all recorders already have encrypted storage and
 * preselects the current password option in that case. Each password setter raises change
 * notification for the other password fields so their validation follows the selected option. On
 * leaving, the page records whether formatting is needed and stores the chosen password on every
 * recorder.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.UI.Controls.RevealablePasswordBoxControl;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.ValidationRules;
using Client.Common.UI.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption;

/// <summary>
/// Asks for the disk encryption password applied to every Telvonex recorder: either the current one,
/// offered only when all recorders already have encrypted storage, or a new one, which makes the
/// recorders be formatted.
/// </summary>
internal class TelvonexRecorderEncryptionViewModel : WizardPageViewModelBase<WizardState>, ITelvonexRecorderEncryptionViewModel
{
    public TelvonexRecorderEncryptionViewModel()
    {
        ConfigureValidators();
    }

    public override string Title => Resources.TelvonexRecorderEncryptionViewModel_Title;

    public override string TelemetryName => UserInteractionTelemetryResources.ArcEncryption;

    public bool ShowCurrentPasswordOption
    {
        get => Get<bool>();
        set
        {
            Set(value);

            // Hiding the option also clears its selection, so the new password path is used.
            if (value == false)
            {
                CurrentPasswordOptionIsSelected = false;
            }
        }
    }

    public bool CurrentPasswordOptionIsSelected
    {
        get => Get<bool>();
        set
        {
            // Setters act only on a real change, so equal assignments raise no notifications.
            if (CurrentPasswordOptionIsSelected != value)
            {
                Set(value);
                RevalidateUserInput();
            }
        }
    }

    public string CurrentPassword
    {
        get => Get<string>();
        set
        {
            if (CurrentPassword != value)
            {
                Set(value);
                RevalidateUserInput();
            }
        }
    }

    public string NewPassword
    {
        get => Get<string>();
        set
        {
            if (NewPassword != value)
            {
                Set(value);
                RevalidateUserInput();
            }
        }
    }

    public string ConfirmPassword
    {
        get => Get<string>();
        set
        {
            if (ConfirmPassword != value)
            {
                Set(value);
                RevalidateUserInput();
            }
        }
    }

    public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        // No recorder among the devices means the page is skipped; the option values are still set
        // below.
        if (wizardState.Devices.All(device => device.Device.ProductType != ProductType.TelvonexRecorder))
        {
            IsSkipped = true;
        }

        ShowCurrentPasswordOption = wizardState.AllTelvonexRecordersHaveEncryptedStorage;
        // Preselects the current password whenever it may be used.
        CurrentPasswordOptionIsSelected = ShowCurrentPasswordOption;

        return Task.CompletedTask;
    }

    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
        // Choosing a new password makes the formatting page format the recorders; keeping the
        // current one makes that page skip itself.
        wizardState.RecordersShouldBeFormatted = !CurrentPasswordOptionIsSelected;
        var recorders = wizardState.Devices.Where(device => device.Device.ProductType == ProductType.TelvonexRecorder);
        foreach (var recorder in recorders)
        {
            // Every recorder receives the same password; the formatting page passes it to the
            // encryption call.
            recorder.TelvonexRecorderEncryptionPassword = CurrentPasswordOptionIsSelected ? CurrentPassword : NewPassword;
        }
    }

    private void RevalidateUserInput([CallerMemberName] string memberName = "")
    {
        // CallerMemberName supplies the setter's name, so setting NewPassword notifies
        // CurrentPassword and ConfirmPassword; from CurrentPasswordOptionIsSelected no name
        // matches and all three are notified.
        var otherPropertyNames = new[] { nameof(CurrentPassword), nameof(NewPassword), nameof(ConfirmPassword) }
            .Where(name => name != memberName);
        foreach (var property in otherPropertyNames)
        {
            OnPropertyChanged(property);
        }
    }

    private void ConfigureValidators()
    {
        // Each field's rule is an Or of an option check and the real check, so the real check only
        // decides when that field's option is in use.
        IValidationRule trueIfCurrentPasswordOptionSelected = new TrueOnBoolFuncValidationRule(string.Empty)
        {
            BoolFunc = () => CurrentPasswordOptionIsSelected
        };

        IValidationRule trueIfNewPasswordOptionSelected = new TrueOnBoolFuncValidationRule(string.Empty)
        {
            BoolFunc = () => !CurrentPasswordOptionIsSelected
        };

        // The current password must be non-empty only while the current option is selected.
        RegisterValidators(() => CurrentPassword, new OrValidationRule
        {
            trueIfNewPasswordOptionSelected,
            new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterPassword)
        });

        // The new password must pass the device password rule only while the new option is
        // selected.
        RegisterValidators(() => NewPassword, new OrValidationRule
        {
            trueIfCurrentPasswordOptionSelected,
            new DevicePasswordValidationRule
            {
                ErrorMessage = Resources.ValidationRuleMessage_EnterDevicePassword
            }
        });

        // Confirmation must match NewPassword, read at validation time, only in the new password
        // case.
        RegisterValidators(() => ConfirmPassword, new OrValidationRule
        {
            trueIfCurrentPasswordOptionSelected,
            new PasswordConfirmationValidator(() => NewPassword)
        });
    }
}

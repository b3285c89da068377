using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

using Client.Common.UI.ValidationRules;

namespace Client.Common.UI.Dialogs;

/// <summary>
/// Dialog view model for password dialog window.
/// </summary>
public class PasswordDialogViewModel : DialogViewModelBase
{
    /// <summary>
    /// Creates a new instance of <see cref="PasswordDialogViewModel"/>.
    /// </summary>
    public PasswordDialogViewModel()
    {
        // Validation rules are registered at construction, so they apply from the first change to
        // either passphrase field.
        ConfigureValidators();
    }

    /// <summary>
    /// Gets or sets the help topic.
    /// </summary>
    public string HelpTopic
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets whether confirmation should be shown or not.
    /// </summary>
    public bool ShowConfirm
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    public string Message
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the password.
    /// </summary>
    public string Password
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the confirm password.
    /// </summary>
    public string ConfirmPassword
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets the warning text displayed when storing a passphrase.
    /// </summary>
    public string StorePassphraseWarningText
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets whether to show the store passphrase warning.
    /// </summary>
    public bool ShowStorePassphraseWarning
    {
        get => Get<bool>();
        set => Set(value);
    }

    private void ConfigureValidators()
    {
        // The Password rule is what rejects an unset passphrase. Two null strings compare equal
        // with ==, so the match rule alone would pass when both fields are empty.
        RegisterValidators(() => Password, () => ShowConfirm, new NotEmptyOrNullStringValidationRule(Properties.Resources.CertificateManagement_SetPassphrase));
        // The comparison is ordinal string equality, so "Abc" and "abc " fail to match. Both rules
        // report the same resource text, so an empty passphrase and a mismatch show one message.
        RegisterValidators(() => ConfirmPassword, () => ShowConfirm, new TrueOnBoolFuncValidationRule(Properties.Resources.CertificateManagement_SetPassphrase) { BoolFunc = () => ConfirmPassword == Password });
    }
}

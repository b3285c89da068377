using Client.Common.UI.ValidationRules;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.Controls.SecurePassword;

/// <summary>
/// A password field that may show a dummy password in place of a stored one (the stored one is then kept) and
/// checks a typed password with its rule.
/// </summary>
public class SecurePasswordBoxViewModel : ViewModelBase, ISecurePasswordBoxViewModel
{
    private readonly IValidationRule rule;
    public SecurePasswordBoxViewModel(IValidationRule rule, string errorMessage)
    {
        // The message goes with the rule; the view shows the rule's own message.
        this.rule = rule;
    }

    /// <param name="isPasswordRequired">False: the password may be left empty.</param>
    public SecurePasswordBoxViewModel(bool isPasswordRequired)
        : this(isPasswordRequired ? new NotNullValidator(string.Empty) : new AlwaysTrueValidationRule(), string.Empty)
    {
    }

    public string Password
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsShowingDummyPassword
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsValid => IsShowingDummyPassword || rule.Validate(Password);

    public void ClearPassword()
    {
        Password = string.Empty;
        IsShowingDummyPassword = false;
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Properties;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Common.UI.Dialogs.Credentials.PasswordPolicy;

/// <summary>
/// Sets the foreground of the text block to <see cref="NonCompliantBrush"/> when the
/// associated password`s <see cref="PasswordPolicies"/> are less than the <see cref="TargetPolicy"/>
/// or a matching brush when the associated password meets compliance policies.
/// </summary>
internal class PasswordPolicyBehavior : BehaviorBase<TextBlock>
{
    /// <summary>
    /// <see cref="SolidColorBrush" /> used when the associated password does not meet password policies.
    /// </summary>
    private static readonly DependencyProperty NonCompliantBrushProperty = DependencyProperty.Register(
        nameof(NonCompliantBrush), typeof(SolidColorBrush), typeof(PasswordPolicyBehavior));

    /// <summary>
    /// <see cref="SolidColorBrush" /> used when the associated password meets password policies.
    /// </summary>
    private static readonly DependencyProperty CompliantBrushProperty = DependencyProperty.Register(
        nameof(CompliantBrush), typeof(SolidColorBrush), typeof(PasswordPolicyBehavior));

    /// <summary>
    /// Contains the <see cref="PasswordPolicies"/> that a user-provided password meets.
    /// </summary>
    private static readonly DependencyProperty PasswordPolicyComplianceProperty = DependencyProperty.Register(
        "CurrentCompliance", typeof(PasswordPolicies), typeof(PasswordPolicyBehavior), new PropertyMetadata(PasswordPolicies.None));

    /// <summary>
    /// The minimum <see cref="PasswordPolicies"/> that the password must meet to be considered
    /// compliant.
    /// </summary>
    private static readonly DependencyProperty TargetPolicyProperty = DependencyProperty.Register(
        nameof(TargetPolicy), typeof(PasswordPolicies), typeof(PasswordPolicyBehavior), new PropertyMetadata(PasswordPolicies.None));

    /// <summary>
    /// The password to evaluate the <see cref="PasswordPolicies"/> compliance.
    /// </summary>
    private static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(
        nameof(Password), typeof(string), typeof(PasswordPolicyBehavior), new PropertyMetadata(string.Empty, OnPasswordChanged));

    /// <summary>
    /// Indicates if a user-provided password meets PasswordPolicy policy.
    /// </summary>
    private static readonly DependencyProperty IsCompliantProperty = DependencyProperty.Register(
        nameof(IsCompliant), typeof(bool), typeof(PasswordPolicyBehavior), new PropertyMetadata(false));

    /// <summary>
    /// Gets or sets the <see cref="SolidColorBrush" /> to use when the associated password does not meet compliance.
    /// </summary>
    public SolidColorBrush NonCompliantBrush
    {
        get => (SolidColorBrush)GetValue(NonCompliantBrushProperty);
        set => SetValue(NonCompliantBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="SolidColorBrush" /> to use when the associated password meets compliance.
    /// </summary>
    public SolidColorBrush CompliantBrush
    {
        get => (SolidColorBrush)GetValue(CompliantBrushProperty);
        set => SetValue(CompliantBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="PasswordPolicies"/> supported by the associated password.
    /// </summary>
    public PasswordPolicies PasswordPolicies
    {
        get => (PasswordPolicies)GetValue(PasswordPolicyComplianceProperty);
        set => SetValue(PasswordPolicyComplianceProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="PasswordPolicies"/> required by the associated password.
    /// </summary>
    public PasswordPolicies TargetPolicy
    {
        get => (PasswordPolicies)GetValue(TargetPolicyProperty);
        set => SetValue(TargetPolicyProperty, value);
    }

    /// <summary>
    /// Gets or sets the password whose compliance is evaluated.
    /// </summary>
    public string Password
    {
        get => (string)GetValue(PasswordProperty);
        set => SetValue(PasswordProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating if the associated password is compliant with the minimum password policy.
    /// </summary>
    public bool IsCompliant
    {
        get => (bool)GetValue(IsCompliantProperty);
        set => SetValue(IsCompliantProperty, value);
    }

    /// <summary>
    /// Performs an update in compliance display logic when the password is altered.
    /// </summary>
    /// <param name="d">The dependency object.</param>
    /// <param name="e">Changed parameters.</param>
    private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The callback is registered only on this type, so the pattern match guards against other
        // dependency objects; a non-string new value arrives as null and is treated as empty.
        if (d is PasswordPolicyBehavior behavior)
        {
            behavior.OnPasswordChanged(e.NewValue as string);
        }
    }

    /// <summary>
    /// Performs an update in compliance display logic when the password is altered.
    /// </summary>
    /// <param name="newPassword">The changed password.</param>
    private void OnPasswordChanged(string? newPassword)
    {
        // An empty or null password is never compliant, even when TargetPolicy is None, and
        // PasswordPolicies keeps the value from the last non-empty password.
        if (string.IsNullOrEmpty(newPassword))
        {
            IsCompliant = false;
        }
        else
        {
            // HasFlag requires every flag set in TargetPolicy, so a target of MinimumLength15 |
            // MinimumComplexity is met only when both bits are present in the evaluated result.
            PasswordPolicies = PasswordPolicyEvaluator.DetermineCompliance(newPassword);
            // HasFlag(None) is always true, so the explicit None check repeats that rule; together
            // they make a None target accept any non-empty password.
            IsCompliant = PasswordPolicies.HasFlag(TargetPolicy) || TargetPolicy == PasswordPolicies.None;
        }

        // The label is only written here, when Password changes, so it shows nothing from this
        // behavior until the first change after attach, and changing TargetPolicy or the brushes
        // alone does not refresh it.
        if (IsCompliant)
        {
            // AssociatedObject must be attached before Password changes; the text and brush both
            // follow IsCompliant so colour and wording always agree.
            AssociatedObject.Text = Resources.Compliant;
            // A brush left unset is null, which clears the foreground rather than keeping the
            // previous colour.
            AssociatedObject.Foreground = CompliantBrush;
        }
        else
        {
            AssociatedObject.Text = Resources.NonCompliant;
            AssociatedObject.Foreground = NonCompliantBrush;
        }
    }
}

namespace Client.Discovery.Private.AddDevices.Wizard.Password
{
    /// <summary>
    /// What callers use of <see cref="SetPasswordViewModel"/>.
    /// </summary>
    internal interface ISetPasswordViewModel : Client.Common.UI.Wizard.IWizardPage<Client.Discovery.Private.AddDevices.Wizard.WizardState>
    {
        string Text { get; }

        string Password { get; set; }

        string ConfirmPassword { get; set; }
    }
}

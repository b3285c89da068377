namespace Client.Discovery.Private.AddDevices.Wizard.Password
{
    /// <summary>
    /// What callers use of <see cref="SetPasswordViewModel"/>.
    /// </summary>
    internal interface ISetPasswordViewModel
    {
        string Text { get; }

        string Password { get; set; }

        string ConfirmPassword { get; set; }
    }
}

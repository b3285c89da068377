namespace Client.Discovery.Private.AddDevices.Wizard
{
    using Client.Common.UI.Wizard;

    /// <summary>
    /// What callers use of <see cref="AddWizardViewModel"/>.
    /// </summary>
    internal interface IAddWizardViewModel
    {
        IWizardControlViewModel<WizardState> WizardControlViewModel { get; set; }

        string Title { get; }
    }
}

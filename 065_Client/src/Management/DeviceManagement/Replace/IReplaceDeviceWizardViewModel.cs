namespace Client.Management.DeviceManagement.Replace
{
    using Client.Common.UI.Wizard;
    using Telvonex.UI.Mvvm;
    using Client.Management.DeviceManagement.List.DeviceList;

    /// <summary>
    /// What callers use of <see cref="ReplaceDeviceWizardViewModel"/>.
    /// </summary>
    internal interface IReplaceDeviceWizardViewModel : Telvonex.UI.Mvvm.IDialogViewModelBase
    {
        IWizardControlViewModel<ReplaceWizardState> WizardControlViewModel { get; set; }
    }
}

namespace Client.Management.DeviceManagement.Replace
{
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="ReplacedDeviceResultViewModel"/>.
    /// </summary>
    internal interface IReplacedDeviceResultViewModel : IWizardPage<ReplaceWizardState>
    {
        DeviceViewModel OldDevice { get; set; }

        DeviceViewModel NewDevice { get; set; }

        bool IsSuccessful { get; set; }
    }
}

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	using Client.Common.UI.Wizard;

	public interface IDeviceSearchControlViewModel : IWizardPage<WizardState>
	{
	}
}

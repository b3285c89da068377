namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
	/// <summary>
	/// Picks the searcher for the wizard's search mode.
	/// </summary>
	public interface IDeviceSearcherProvider
	{
		IDeviceSearcher Provide(WizardState wizardState);
	}
}

namespace Client.Configuration.Devices.AddEditDevices.Wizard.SetPassword
{
	using Client.Common.UI.Wizard;

	/// <summary>
	/// The add-device wizard's page that sets a password on the devices to add that have none.
	/// </summary>
	public interface ISetPasswordControlViewModel : IWizardPage<WizardState>
	{
	}
}

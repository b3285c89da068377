namespace Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange
{
	using Client.Common.UI.Wizard;

	public interface IIPRangeControlViewModel : IWizardPage<WizardState>
	{
		/// <summary>
		/// Whether the wizard searches an IP range rather than the local network.
		/// </summary>
		bool UseIpRangeSearch { get; set; }
	}
}

namespace Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall
{
	using System.Collections.ObjectModel;
	using System.Windows;

	using Client.Common.UI.Wizard;

	/// <summary>
	/// The add-device wizard's page that lists the devices about to be installed.
	/// </summary>
	public interface IReadyToInstallControlViewModel : IWizardPage<WizardState>
	{
		ObservableCollection<InstallDeviceViewModel> Devices { get; }

		Visibility EmptyListDeviceVisibility { get; }

		Visibility DeviceVisibility { get; }
	}
}

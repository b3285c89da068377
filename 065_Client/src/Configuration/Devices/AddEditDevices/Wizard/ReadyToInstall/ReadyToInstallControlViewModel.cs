/*
 * View model of the wizard page that lists the devices about to be installed. Each time the page
 * is entered, it rebuilds the list from WizardState.DevicesToAdd and switches between showing the
 * list and an empty-list message. It allows the next step only when at least one device is listed,
 * and it writes nothing back into the wizard state.
 */
namespace Client.Configuration.Devices.AddEditDevices.Wizard.ReadyToInstall
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;

	using Telvonex.Core.Threading;
	using Telvonex.UI.Mvvm;

	using Client.Common.UI.Wizard;
	using Client.Properties;

	public class ReadyToInstallControlViewModel : WizardPageViewModelBase<WizardState>, IReadyToInstallControlViewModel
	{
		public ReadyToInstallControlViewModel()
		{
			// The forward button on this page is labelled Finish instead of Next.
			this.NextButtonText = WizardNextButtonText.Finish;
		}

		/// <summary>
		/// Both Title and CanNavigateToNext read Devices, which ApplyWizardDataToPageAsync fills.
		/// An empty list selects the no-devices title and blocks Finish.
		/// </summary>
		public override string Title => this.Devices.Any()
			? Resources.ReadyToInstallControlViewModel_Title
			: Resources.ReadyToInstallControlViewModel_NoDevices_Title;

		public override bool CanNavigateToNext
		{
			get
			{
				return this.Devices.Count > 0;
			}
		}

		public ObservableCollection<InstallDeviceViewModel> Devices
		{
			get => Property<ObservableCollection<InstallDeviceViewModel>>(() => this.Devices);
			private set => Property<ObservableCollection<InstallDeviceViewModel>>(() => this.Devices, value);
		}

		public Visibility EmptyListDeviceVisibility
		{
			get => Property<Visibility>(() => this.EmptyListDeviceVisibility);
			private set => Property<Visibility>(() => EmptyListDeviceVisibility, value);
		}

		public Visibility DeviceVisibility
		{
			get => Property<Visibility>(() => this.DeviceVisibility);
			private set => Property<Visibility>(() => DeviceVisibility, value);
		}

		public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
		{
			// A new collection is built on every call rather than updated in place, so returning
			// to this page always shows the current DevicesToAdd. The two visibility properties
			// are always set to opposite values, so only one of the list or the message is visible
			// at a time.
			IEnumerable<InstallDeviceViewModel> list = wizardState.DevicesToAdd.Select(device => new InstallDeviceViewModel(device));
			this.Devices = new ObservableCollection<InstallDeviceViewModel>(list);

			if (this.Devices.Any())
			{
				this.DeviceVisibility = Visibility.Visible;
				this.EmptyListDeviceVisibility = Visibility.Collapsed;
			}
			else
			{
				this.EmptyListDeviceVisibility = Visibility.Visible;
				this.DeviceVisibility = Visibility.Collapsed;
			}

			return TaskBuilder.FromIsCompleted();
		}

		public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
		{
		}
	}
}

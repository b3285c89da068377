/*
 * Turns a device list selection into the ICommand for one context action by calling the factory
 * delegate the constructor received for that action. Twenty-two delegates are stored, and none of
 * them is called until its Provide method runs, so each command is built from the selection passed
 * at that moment. The delegate's parameter type decides the path: factories typed on the device
 * management selection need the argument converted first, and the others take it as given. No
 * state is shared between calls and nothing is cached here, so repeated calls with the same
 * selection return whatever the factory returns each time.
 */
using Client.Management.RestorePoint.Private;
using System;
using System.Windows.Input;

using Client.Management.Acap;
using Client.Management.Certificates.Commands;
using Client.Management.CollectData;
using Client.Management.DeviceConfiguration;
using Client.Management.Firmware;
using Client.Management.RestorePoint;
using Client.Management.Restart;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using DeviceManagementSelection = Client.Management.DeviceManagement.List.DeviceList.Commands.DeviceSelectionCommandParameters;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList {
	/// <inheritdoc cref="IDeviceListCommandProvider"/>
	internal class DeviceListCommandProvider : IDeviceListCommandProvider {
		/// <summary>
		/// Fields typed on DeviceSelectionCommandParameters get the caller's selection directly,
		/// while those typed on the DeviceManagementSelection alias force their Provide method to
		/// call ToDeviceManagement, so changing a factory's parameter type means changing its
		/// Provide method too.
		/// </summary>
		private readonly Func<DeviceSelectionCommandParameters, DateTimeCommand> dateTimeProvider;
		private readonly Func<DeviceSelectionCommandParameters, AssignIPCommand> assignIPProvider;
		private readonly Func<DeviceSelectionCommandParameters, ReloadCommand> reloadProvider;
		/// <summary>
		/// Eight factories return interfaces (restart, upgrade, data collection, app install,
		/// restore point, save configuration, device configuration, restore) and the rest return
		/// concrete classes; because every Provide method returns ICommand, callers cannot tell
		/// which kind they got.
		/// </summary>
		private readonly Func<DeviceManagementSelection, IRestartCommand> restartProvider;
		private readonly Func<DeviceSelectionCommandParameters, FactoryResetCommand> factoryResetProvider;
		private readonly Func<DeviceSelectionCommandParameters, SetPasswordCommand> setPasswordProvider;
		private readonly Func<DeviceSelectionCommandParameters, AddUserCommand> addUserProvider;
		private readonly Func<DeviceSelectionCommandParameters, RemoveUserCommand> removeUserProvider;
		private readonly Func<DeviceSelectionCommandParameters, ListUsersCommand> listUsersProvider;
		private readonly Func<DeviceManagementSelection, IUpgradeFirmwareCommand> upgradeFirmwareProvider;
		private readonly Func<DeviceManagementSelection, ICollectDataCommand> collectDataProvider;
		private readonly Func<DeviceManagementSelection, IInstallApplicationCommand> acapProvider;
		private readonly Func<DeviceSelectionCommandParameters, ICreateRestorePointCommand> createRestorePointProvider;
		private readonly Func<DeviceManagementSelection, ISaveConfigurationCommand> saveConfigurationProvider;
		private readonly Func<DeviceManagementSelection, IDeviceConfigurationCommand> deviceConfigProvider;
		private readonly Func<DeviceSelectionCommandParameters, IRestoreDeviceCommand> restoreDeviceProvider;
		private readonly Func<DeviceManagementSelection, CertificateInventoryCommand> certInventoryProvider;
		private readonly Func<DeviceManagementSelection, Dot1XEnableCommand> dot1XSettingsProvider;
		private readonly Func<DeviceManagementSelection, InstallCSCertificatesCommand> installCSCertProvider;
		private readonly Func<DeviceManagementSelection, DeleteCertificatesCommand> deleteCertProvider;
		private readonly Func<DeviceManagementSelection, HttpsEnableCommand> httpsEnableProvider;
		private readonly Func<DeviceManagementSelection, CombinedSettingsCommand> combinedSettingsProvider;

		/// <summary>
		/// The parameter order does not follow the field order: acapProvider comes right after
		/// upgradeFirmwareProvider, and collectDataProvider comes after deleteCertProvider, so a
		/// caller passing arguments by position must follow this list, not the fields. No argument
		/// is checked for null; a null delegate is stored and only throws a NullReferenceException
		/// when its Provide method is called.
		/// </summary>
		public DeviceListCommandProvider(
			Func<DeviceSelectionCommandParameters, DateTimeCommand> dateTimeProvider,
			Func<DeviceSelectionCommandParameters, AssignIPCommand> assignIPProvider,
			Func<DeviceSelectionCommandParameters, ReloadCommand> reloadProvider,
			Func<DeviceManagementSelection, IRestartCommand> restartProvider,
			Func<DeviceSelectionCommandParameters, FactoryResetCommand> factoryResetProvider,
			Func<DeviceSelectionCommandParameters, SetPasswordCommand> setPasswordProvider,
			Func<DeviceSelectionCommandParameters, AddUserCommand> addUserProvider,
			Func<DeviceSelectionCommandParameters, RemoveUserCommand> removeUserProvider,
			Func<DeviceSelectionCommandParameters, ListUsersCommand> listUsersProvider,
			Func<DeviceManagementSelection, IUpgradeFirmwareCommand> upgradeFirmwareProvider,
			Func<DeviceManagementSelection, IInstallApplicationCommand> acapProvider,
			Func<DeviceSelectionCommandParameters, ICreateRestorePointCommand> createRestorePointProvider,
			Func<DeviceManagementSelection, ISaveConfigurationCommand> saveConfigurationProvider,
			Func<DeviceManagementSelection, IDeviceConfigurationCommand> deviceConfigProvider,
			Func<DeviceSelectionCommandParameters, IRestoreDeviceCommand> restoreDeviceProvider,
			Func<DeviceManagementSelection, CertificateInventoryCommand> certInventoryProvider,
			Func<DeviceManagementSelection, Dot1XEnableCommand> dot1XSettingsProvider,
			Func<DeviceManagementSelection, InstallCSCertificatesCommand> installCSCertProvider,
			Func<DeviceManagementSelection, DeleteCertificatesCommand> deleteCertProvider,
			Func<DeviceManagementSelection, ICollectDataCommand> collectDataProvider,
			Func<DeviceManagementSelection, HttpsEnableCommand> httpsEnableProvider,
			Func<DeviceManagementSelection, CombinedSettingsCommand> combinedSettingsProvider) {
			// Assignments only; no factory is invoked here, so a factory that fails does so at
			// Provide time, not at construction.
			this.dateTimeProvider = dateTimeProvider;
			this.assignIPProvider = assignIPProvider;
			this.reloadProvider = reloadProvider;
			this.restartProvider = restartProvider;
			this.factoryResetProvider = factoryResetProvider;
			this.setPasswordProvider = setPasswordProvider;
			this.addUserProvider = addUserProvider;
			this.removeUserProvider = removeUserProvider;
			this.listUsersProvider = listUsersProvider;
			this.upgradeFirmwareProvider = upgradeFirmwareProvider;
			this.acapProvider = acapProvider;
			this.createRestorePointProvider = createRestorePointProvider;
			this.saveConfigurationProvider = saveConfigurationProvider;
			this.deviceConfigProvider = deviceConfigProvider;
			this.restoreDeviceProvider = restoreDeviceProvider;
			this.certInventoryProvider = certInventoryProvider;
			this.dot1XSettingsProvider = dot1XSettingsProvider;
			this.installCSCertProvider = installCSCertProvider;
			this.deleteCertProvider = deleteCertProvider;
			this.collectDataProvider = collectDataProvider;
			this.httpsEnableProvider = httpsEnableProvider;
			this.combinedSettingsProvider = combinedSettingsProvider;
		}

		/// <summary>
		/// Every Provide method returns whatever the factory builds, exposed only as ICommand. The commands written on
		/// the device management list's selection (restart, upgrade, apps, data collection, certificates, device
		/// configuration and saving it) get this
		/// selection as that list's (ToDeviceManagement); the others get the parameters unchanged.
		/// </summary>
		public ICommand ProvideDateTimeCommand(DeviceSelectionCommandParameters parameters) {
			return this.dateTimeProvider(parameters);
		}

		public ICommand ProvideAssignIPCommand(DeviceSelectionCommandParameters parameters) {
			return this.assignIPProvider(parameters);
		}

		public ICommand ProvideReloadCommand(DeviceSelectionCommandParameters parameters) {
			return this.reloadProvider(parameters);
		}

		/// <summary>
		/// The selection is converted before the call because the restart factory accepts only the
		/// device management selection type; passing the parameters directly would not compile.
		/// </summary>
		public ICommand ProvideRestartCommand(DeviceSelectionCommandParameters parameters) {
			return this.restartProvider(parameters.ToDeviceManagement());
		}

		/// <summary>
		/// Factory reset, like the password and user commands below, takes the selection unchanged.
		/// </summary>
		public ICommand ProvideFactoryResetCommand(DeviceSelectionCommandParameters parameters) {
			return this.factoryResetProvider(parameters);
		}

		public ICommand ProvideSetPasswordCommand(DeviceSelectionCommandParameters parameters) {
			return this.setPasswordProvider(parameters);
		}

		public ICommand ProvideAddUserCommand(DeviceSelectionCommandParameters parameters) {
			return this.addUserProvider(parameters);
		}

		public ICommand ProvideRemoveUserCommand(DeviceSelectionCommandParameters parameters) {
			return this.removeUserProvider(parameters);
		}

		public ICommand ProvideListUsersCommand(DeviceSelectionCommandParameters parameters) {
			return this.listUsersProvider(parameters);
		}

		/// <summary>
		/// Upgrade and application install share the conversion path with restart, since their
		/// factories also take the device management selection.
		/// </summary>
		public ICommand ProvideUpgradeCommand(DeviceSelectionCommandParameters parameters) {
			return this.upgradeFirmwareProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideInstallApplicationCommand(DeviceSelectionCommandParameters parameters) {
			return this.acapProvider(parameters.ToDeviceManagement());
		}

		/// <summary>
		/// Creating a restore point passes the selection unchanged, whereas saving the
		/// configuration just below converts it.
		/// </summary>
		public ICommand ProvideCreateRestorePointCommand(DeviceSelectionCommandParameters parameters) {
			return this.createRestorePointProvider(parameters);
		}

		public ICommand ProvideSaveConfigurationCommand(DeviceSelectionCommandParameters parameters) {
			return this.saveConfigurationProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideDeviceConfigurationCommand(DeviceSelectionCommandParameters parameters) {
			return this.deviceConfigProvider(parameters.ToDeviceManagement());
		}

		/// <summary>
		/// Restore also passes the selection unchanged, because its factory is typed on the local
		/// parameters.
		/// </summary>
		public ICommand ProvideRestoreCommand(DeviceSelectionCommandParameters parameters) {
			return this.restoreDeviceProvider(parameters);
		}

		/// <summary>
		/// The certificate, Dot1X, HTTPS and combined settings commands all convert the selection
		/// the same way before calling their factories.
		/// </summary>
		public ICommand ProvideCertificateInventoryCommand(DeviceSelectionCommandParameters parameters) {
			return this.certInventoryProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideDot1XSettingsCommand(DeviceSelectionCommandParameters parameters) {
			return this.dot1XSettingsProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideInstallCSCertificatesCommand(DeviceSelectionCommandParameters parameters) {
			return this.installCSCertProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideDeleteCertificatesCommand(DeviceSelectionCommandParameters parameters) {
			return this.deleteCertProvider(parameters.ToDeviceManagement());
		}

		/// <summary>
		/// Unlike its siblings, this method is named CollectDataCommands rather than starting with
		/// Provide, so callers must use that name, but it behaves like the other converting
		/// methods.
		/// </summary>
		public ICommand CollectDataCommands(DeviceSelectionCommandParameters parameters) {
			return this.collectDataProvider(parameters.ToDeviceManagement());
		}

		public ICommand ProvideHttpsEnableCommand(DeviceSelectionCommandParameters parameters) {
			return this.httpsEnableProvider(parameters.ToDeviceManagement());
		}

		/// <summary>
		/// The selection is converted again on every call, so nothing is reused between calls here.
		/// </summary>
		public ICommand ProvideCombinedSettingsCommand(DeviceSelectionCommandParameters parameters) {
			return this.combinedSettingsProvider(parameters.ToDeviceManagement());
		}
	}
}

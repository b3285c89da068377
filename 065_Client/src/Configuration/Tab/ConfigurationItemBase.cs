namespace Client.Configuration.Tab
{
	using System;
	using System.Diagnostics.CodeAnalysis;

	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;

	using Client.Application.Help;
	using Client.Properties;
	using Client.Themes.Svg;

	using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

	/// <summary>
	/// Base implementation of <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class ConfigurationItemBase : ViewModelBase, IConfigurationItem
	{
		/// <summary>
		/// Derived classes supply the group, icon, access rule and display data; navigation state
		/// is kept here.
		/// </summary>
		protected ConfigurationItemBase()
		{
		}

		/// <inheritdoc />
		public abstract string HelpIdentifier { get; }

		/// <inheritdoc />
		public abstract string HelpTopic { get; }

		/// <inheritdoc />
		public abstract string AutomationId { get; }

		/// <inheritdoc />
		public abstract string Title { get; }

		/// <inheritdoc />
		public abstract string ToolTip { get; }

		/// <inheritdoc />
		public abstract string Group { get; }

		/// <inheritdoc />
		public abstract string IconTemplate { get; }

		/// <inheritdoc />
		public abstract ConfigureItemSortOrder Order { get; }

		/// <inheritdoc />
		public abstract bool HasAccess(TotalUserPermissionsDto permissions);

		/// <inheritdoc />
		public virtual bool IsBeta => false;

		/// <inheritdoc />
		public virtual bool IsNavigatedTo
		{
			get => this.Get<bool>();

			private set => this.Set(value);
		}

		/// <inheritdoc />
		public virtual Guid TabId { get; set; }

		/// <inheritdoc />
		public virtual object[] GetFilterableObjects()
		{
			// Title and group are the values that filtering matches against.
			return new object[] { this.Title, this.Group };
		}

		/// <inheritdoc />
		public virtual void OnNavigatedTo(bool initial)
		{
			// The initial flag is not used here; overrides may use it and should call the base to
			// keep the navigated state right.
			this.IsNavigatedTo = true;
		}

		/// <inheritdoc />
		public virtual void OnNavigatedFrom(bool initial)
		{
			this.IsNavigatedTo = false;
		}
	}

	/// <summary>
	/// Base implementation of server <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class ServerConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Server;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.ServerIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}

	/// <summary>
	/// Base implementation of switch <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class SwitchConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Switch;

		/// <inheritdoc />
		public override string IconTemplate => DeviceIconKeys.NetworkSwitch;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}


	/// <summary>
	/// Base implementation of connected services <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class ConnectedServicesConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_ConnectedServices;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.ConnectedServicesIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}

	/// <summary>
	/// Base implementation of storage <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class StorageConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Storage;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.StorageIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}

	/// <summary>
	/// Base implementation of client <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class ClientConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Client;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.ClientIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => true;
	}

	/// <summary>
	/// Base implementation of license <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class LicenseConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Licenses;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.LicensesIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;

		/// <summary>
		/// Logs message when on license status change exception is thrown.
		/// </summary>
		/// <param name="e">Thrown exception.</param>
		[SuppressMessage(
			"Microsoft.Usage",
			"CA2200:RethrowToPreserveStackDetails",
			Justification = "If the configuration item is constructed from outside the client project, the listner is never called, so it is a fail safe.")]
		protected static void OnLicenseStatusUpdateError(Exception e)
		{
			Log.Error(
				"Exception thrown when listening to license changes. {0} {1}",
				e,
				e.Message);
		}
	}

	/// <summary>
	/// Base implementation of device <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class DeviceConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Device;

		/// <inheritdoc />
		public override string IconTemplate => DeviceIconKeys.Devices;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}

	/// <summary>
	/// Base implementation of recording <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class RecordingConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Recordings;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.RecordingsIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageCameras;
	}

	/// <summary>
	/// Base implementation of security <see cref="IConfigurationItem"/>.
	/// </summary>
	public abstract class SecurityConfigurationItemBase : ConfigurationItemBase
	{
		/// <inheritdoc />
		public override string Group => Resources.Configuration_Group_Security;

		/// <inheritdoc />
		public override string IconTemplate => IconKeys.SecurityIconTemplate;

		/// <inheritdoc />
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;
	}
}

/*
 * Combines the account, remote access, firmware-upgrade and health-monitoring settings into one
 * configuration item bound to a selected server. Each child is created once from its provider in
 * the constructor. The item's HasAccess requires all four children to grant access and is given to
 * the server selector as its permission check. OnLoaded subscribes to server and account changes
 * and, when a server is already selected, switches all four children to it; OnUnloaded removes
 * both handlers. Account changes reach only the remote access and firmware settings, and filtering
 * collects text from the item and all children.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using Client.Configuration.MyTelvonex.Account;
using Client.Configuration.MyTelvonex.RemoteAccess;
using Client.Configuration.MyTelvonex.UpgradeFirmware;
using Client.Configuration.MyTelvonex.HealthMonitoring;
using Client.Configuration.Workspace;
using System;
using System.Collections.Generic;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.MyTelvonex.Acs
{	
	[AcsOnly]
	internal class ConnectedServicesViewModel : ServerConfigurationItemBase
	{
		public ConnectedServicesViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, Func<MyTelvonexAccountViewModel> telvonexAccountProvider, Func<RemoteAccessViewModel> remoteAccessProvider, Func<UpgradeFirmwareSettingsViewModel> upgradeFirmwareSettingsProvider, Func<HealthMonitoringViewModel> healthMonitoringProvider)
		{
			MyTelvonexAccountViewModel = telvonexAccountProvider();
			RemoteAccessViewModel = remoteAccessProvider();
			UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsProvider();
			HealthMonitoringViewModel = healthMonitoringProvider();

			ServerSelectionViewModel = serverSelectionControlViewModel;
			// The selector filters servers with this item's HasAccess, so a single child refusing
			// permission excludes the server.
			ServerSelectionViewModel.HasPermission = HasAccess;
		}

		public override string Title
		{
			get { return Resources.TelvonexConnectViewModel_Title; }
		}

		public override string ToolTip
		{
			get { return Resources.Configuration_TelvonexConnect_ToolTip; }
		}

		public override ConfigureItemSortOrder Order
		{
			get { return ConfigureItemSortOrder.TelvonexConnect; }
		}

		public MyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; }

		public RemoteAccessViewModel RemoteAccessViewModel { get; }

		public UpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; }

		public HealthMonitoringViewModel HealthMonitoringViewModel { get; }

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel
		{
			get => Get<IConfigServerSelectionControlViewModel>();
			private set => Set(value);
		}

		public override void OnLoaded()
		{
			base.OnLoaded();

			this.ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

			MyTelvonexAccountViewModel.AccountChanged += OnAccountChanged;

			ServerId serverId = ServerSelectionViewModel.SelectedServerId;
			// ServerId.Empty means nothing is selected yet, and the children then wait for the
			// first ServerSelectionChanged.
			if (serverId != ServerId.Empty)
			{
				MyTelvonexAccountViewModel.ChangeServer(serverId);

				RemoteAccessViewModel.ChangeServer(serverId);

				UpgradeFirmwareSettingsViewModel.ChangeServer(serverId);

				HealthMonitoringViewModel.ChangeServer(serverId);
			}
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			// OnLoaded and OnUnloaded must stay paired, because each load attaches both handlers
			// again.
			this.ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;

			MyTelvonexAccountViewModel.AccountChanged -= OnAccountChanged;
		}

		public override object[] GetFilterableObjects()
		{
			// The item's own title, tooltip and group come first, then each child's objects in the
			// same order in which the children are switched to a server.
			List<object> objects = new List<object>
			{
				Title,
				ToolTip,
				Group
			};

			objects.AddRange(MyTelvonexAccountViewModel.GetFilterableObjects());
			objects.AddRange(RemoteAccessViewModel.GetFilterableObjects());

			objects.AddRange(UpgradeFirmwareSettingsViewModel.GetFilterableObjects());
			objects.AddRange(HealthMonitoringViewModel.GetFilterableObjects());
			return objects.ToArray();
		}

		public override bool HasAccess(TotalUserPermissionsDto permissions)
		{
			// The checks short-circuit in this order, so once a child denies access the later
			// children are not asked.
			return
				   MyTelvonexAccountViewModel.HasAccess(permissions)
				&& RemoteAccessViewModel.HasAccess(permissions)
				&& UpgradeFirmwareSettingsViewModel.HasAccess(permissions)
				&& HealthMonitoringViewModel.HasAccess(permissions);
		}

		private void OnAccountChanged(object sender, EventArgs<MyTelvonexAccountDto> e)
		{
			// Health monitoring is not told about account changes; only remote access and the
			// firmware settings receive the new account DTO.
			this.RemoteAccessViewModel.UpdateMyTelvonexAccount(e.Data);

			this.UpgradeFirmwareSettingsViewModel.UpdateMyTelvonexAccount(e.Data);
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			this.MyTelvonexAccountViewModel.ChangeServer(e.SelectedServerId);

			this.RemoteAccessViewModel.ChangeServer(e.SelectedServerId);

			this.UpgradeFirmwareSettingsViewModel.ChangeServer(e.SelectedServerId);

			this.HealthMonitoringViewModel.ChangeServer(e.SelectedServerId);
		}
	}
}

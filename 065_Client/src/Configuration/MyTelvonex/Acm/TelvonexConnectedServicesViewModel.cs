/*
 * Combines the account and firmware-upgrade settings into one configuration item for the selected
 * server. The constructor takes one instance from each provider and gives its own HasAccess to the
 * server selector as the permission check. While the item is loaded, a change of server is passed
 * to both child view models, and a change of account is passed on to the firmware settings.
 * OnUnloaded drops both subscriptions again. Search filtering and access checks are combined over
 * the item and both children.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using Client.Configuration.MyTelvonex.Account;
using Client.Configuration.MyTelvonex.UpgradeFirmware;
using Client.Configuration.Workspace;
using System;
using System.Collections.Generic;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.MyTelvonex.Acm
{	
	[AcmOnly]
	internal class TelvonexConnectedServicesViewModel : ServerConfigurationItemBase
	{
		public TelvonexConnectedServicesViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, Func<MyTelvonexAccountViewModel> telvonexAccountProvider, Func<UpgradeFirmwareSettingsViewModel> upgradeFirmwareSettingsProvider)
		{
			MyTelvonexAccountViewModel = telvonexAccountProvider();
			UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsProvider();

			ServerSelectionViewModel = serverSelectionControlViewModel;
			// The server selector judges each server with the combined check below, so a server
			// qualifies only if both children grant access.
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

		public UpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; }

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
			// With no server selected, the children are left untouched until
			// ServerSelectionChanged reports one.
			if (serverId != ServerId.Empty)
			{
				MyTelvonexAccountViewModel.ChangeServer(serverId);

				UpgradeFirmwareSettingsViewModel.ChangeServer(serverId);
			}
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			// This must remove exactly the handlers OnLoaded added, because each load attaches
			// them again.
			this.ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;

			MyTelvonexAccountViewModel.AccountChanged -= OnAccountChanged;
		}


		public override object[] GetFilterableObjects()
		{
			// Title, tooltip and group come first, followed by the children's own filterable
			// objects, so a search on any of them finds this item.
			List<object> objects = new List<object>
			{
				Title,
				ToolTip,
				Group
			};

			objects.AddRange(MyTelvonexAccountViewModel.GetFilterableObjects());

			objects.AddRange(UpgradeFirmwareSettingsViewModel.GetFilterableObjects());
			return objects.ToArray();
		}

		public override bool HasAccess(TotalUserPermissionsDto permissions)
		{
			return
				   MyTelvonexAccountViewModel.HasAccess(permissions)
				&& UpgradeFirmwareSettingsViewModel.HasAccess(permissions);
		}

		private void OnAccountChanged(object sender, EventArgs<MyTelvonexAccountDto> e)
		{
			// Keeps the firmware settings in step with the account reported by the account view
			// model.
			this.UpgradeFirmwareSettingsViewModel.UpdateMyTelvonexAccount(e.Data);
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			this.MyTelvonexAccountViewModel.ChangeServer(e.SelectedServerId);

			this.UpgradeFirmwareSettingsViewModel.ChangeServer(e.SelectedServerId);
		}
	}
}

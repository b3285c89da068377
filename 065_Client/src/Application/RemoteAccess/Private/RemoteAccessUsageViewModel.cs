/*
 * Backs the remote-access usage dialog. On load and on each usage update from the remote access
 * service, it merges per-server connection types into Servers. It also converts the data and
 * overage amounts into rounded display values and summaries. RemoteServerModel is the row type;
 * setting its connection type also refreshes its display text. The service-level command opens the
 * address saved by the latest update.
 */
namespace Client.Application.RemoteAccess.Private
{
	using System;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Input;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.UIDispatcher;
	using CA.Core.Processes;
	using Client.Common.RemoteAccess;

	internal class RemoteAccessUsageViewModel : DialogViewModelBase, IRemoteAccessUsageViewModel
	{
		/// <summary>
		/// Number of decimals kept when rounding the shown amounts.
		/// </summary>
		private static readonly int DigitPrecision = 3;
		/// <summary>
		/// Divisor that turns raw amounts into the GB figures shown, e.g. 2500 becomes 2.5.
		/// </summary>
		private static readonly double GbSize = 1000;

		private readonly IRemoteAccessService remoteAccessService;
		private readonly IServerInformationService serverInformationService;
		private readonly IDispatcherService dispatcherService;
		private readonly IProcessService processService;

		/// <summary>
		/// Saved by each update and used by ShowServiceLevelPage; it is null before the first
		/// update.
		/// </summary>
		private string serviceLevelAddress;

		public RemoteAccessUsageViewModel(IRemoteAccessService remoteAccessService, IServerInformationService serverInformationService, IDispatcherService dispatcherService, IProcessService processService)
		{
			this.remoteAccessService = remoteAccessService;
			this.serverInformationService = serverInformationService;
			this.dispatcherService = dispatcherService;
			this.processService = processService;

			this.ShowServiceLevelPageCommand = new RelayCommand(this.ShowServiceLevelPage);
		}

		public ICommand ShowServiceLevelPageCommand { get; private set; }

		public string ServiceLevel
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public string DataSummary
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public double UsedData
		{
			get { return this.Get<double>(); }
			set { this.Set(value); }
		}

		public double MaximumData
		{
			get { return this.Get<double>(); }
			set { this.Set(value); }
		}

		public double UsedOverage
		{
			get { return this.Get<double>(); }
			set { this.Set(value); }
		}

		public double MaximumOverage
		{
			get { return this.Get<double>(); }
			set { this.Set(value); }
		}

		public string OverageSummary
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public bool IsOverageActivated
		{
			get { return this.Get<bool>(); }
			set { this.Set(value); }
		}

		public bool IsUnlimited
		{
			get { return this.Get<bool>(); }
			set { this.Set(value); }
		}

		public bool HasAddress
		{
			get { return this.Get<bool>(); }
			set { this.Set(value); }
		}

		public ObservableCollection<RemoteServerModel> Servers
		{
			get { return this.Get<ObservableCollection<RemoteServerModel>>(); }
			set { this.Set(value); }
		}

		/// <summary>
		/// Each load replaces Servers with an empty collection, so rows from an earlier showing are
		/// dropped before the current usage is applied.
		/// </summary>
		public override void OnLoaded()
		{
			this.remoteAccessService.RemoteAccessUsageUpdated += this.OnStatusUpdated;

			this.Servers = new ObservableCollection<RemoteServerModel>();

			RemoteAccessUsage remoteAccessUsage = this.remoteAccessService.GetRemoteAccessUsage();
			this.UpdateStatus(remoteAccessUsage);

			base.OnLoaded();
		}

		public override void OnUnloaded()
		{
			this.remoteAccessService.RemoteAccessUsageUpdated -= this.OnStatusUpdated;
		}

		private void OnStatusUpdated(object sender, RemoteAccessUsageEventArgs e)
		{
			this.UpdateStatus(e.RemoteAccessUsage);
		}

		/// <summary>
		/// Rows for servers missing from a later update are kept, not removed. Only Servers entries
		/// and the saved address change besides the bound properties.
		/// </summary>
		private void UpdateStatus(RemoteAccessUsage remoteAccessUsage)
		{
			foreach (var pair in remoteAccessUsage.ConnectionTypes)
			{
				// An existing row only gets its connection type updated, and only when it differs,
				// so the display text is not reset needlessly.
				var remoteServerModel = this.Servers.FirstOrDefault(s => s.ServerId == pair.Key);
				if (remoteServerModel != null)
				{
					if (remoteServerModel.ConnectionType != pair.Value)
					{
						remoteServerModel.ConnectionType = pair.Value;
					}

					continue;
				}

				var serverId = pair.Key;
				ServerInformation serverInfo = this.serverInformationService.TryGetServerInformation(serverId);
				// Servers without known information, or not marked as remote access servers, get
				// no row.
				if (serverInfo == null || serverInfo.IsRemoteAccessServer == false)
				{
					continue;
				}

				// The row is added on the UI thread because Servers is the collection bound to the
				// dialog.
				this.dispatcherService.DispatchOnUIThread(
					() => this.Servers.Add(
						new RemoteServerModel
						{
							ServerId = pair.Key,
							Address = serverInfo.Address,
							ServerName = serverInfo.Name,
							ConnectionType = pair.Value
						}));
			}

			this.ServiceLevel = remoteAccessUsage.ServiceLevel;
			this.HasAddress = !string.IsNullOrEmpty(remoteAccessUsage.ServiceLevelAddress);
			this.serviceLevelAddress = remoteAccessUsage.ServiceLevelAddress;

			this.IsUnlimited = remoteAccessUsage.IsUnlimited;

			// Example: MaximumData 5000 and DataLeft 1500 give a maximum of 5 and, on the next
			// line, a used amount of 3.5.
			this.MaximumData = remoteAccessUsage.MaximumData / GbSize;

			// Calculate teh used data from the total data amount that exists in teh Maximum data and the data left.
			this.UsedData = (remoteAccessUsage.MaximumData - remoteAccessUsage.DataLeft) / 1000d;
			// The amounts are rounded to three decimals, e.g. 3.14159 becomes 3.142, and
			// DigitPrecision is also passed as a third format argument.
			this.DataSummary = string.Format(
				CultureInfo.InvariantCulture,
				Properties.Resources.RemoteAccessUsageViewModel_0_GB_1_GB,
				Math.Round(this.UsedData, DigitPrecision),
				Math.Round(this.MaximumData, DigitPrecision),
				DigitPrecision);
			this.IsOverageActivated = remoteAccessUsage.IsOverageActivated;
			this.UsedOverage = remoteAccessUsage.UsedOverage / GbSize;
			this.MaximumOverage = remoteAccessUsage.MaximumOverage / GbSize;
			this.OverageSummary = string.Format(
				CultureInfo.InvariantCulture,
				Properties.Resources.RemoteAccessUsageViewModel_0_GB_1_GB,
				Math.Round(this.UsedOverage, DigitPrecision),
				Math.Round(this.MaximumOverage, DigitPrecision),
				DigitPrecision);
		}

		/// <summary>
		/// Opens the address from the most recent update through the process service.
		/// </summary>
		private void ShowServiceLevelPage()
		{
			Log.Info("ControlEvent - Opening service level page");
			this.processService.TryOpen(new Uri(this.serviceLevelAddress));
		}
	}

	/// <summary>
	/// One row per remote server in the usage dialog; each property raises change notifications
	/// through the Notifier Get/Set store.
	/// </summary>
	public class RemoteServerModel : Notifier
	{
		public string Address
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public string ServerName
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public string ConnectionTypeString
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public RemoteAccessConnectionType ConnectionType
		{
			get { return this.Get<RemoteAccessConnectionType>(); }
			set
			{
				// The text is computed before the value is stored; an unknown type throws in the
				// converter, so neither the text nor the stored type changes.
				this.ConnectionTypeString = ConnectionTypeToStringConverter.GetString(value);
				this.Set(value);
			}
		}

		public ServerId ServerId
		{
			get { return this.Get<ServerId>(); }
			set { this.Set(value); }
		}
	}
}

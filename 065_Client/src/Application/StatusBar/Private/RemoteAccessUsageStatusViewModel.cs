/*
 * Keeps the status bar text on remote-access usage up to date. It reads the service's current
 * usage on load and again on each update event. Its command opens the usage dialog with a new view
 * model from the provider.
 */
namespace Client.Application.StatusBar.Private
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using Client.Application.RemoteAccess;
	using Client.Common.RemoteAccess;

	internal class RemoteAccessUsageStatusViewModel : ViewModelBase, IRemoteAccessUsageStatusViewModel
	{
		private static readonly int DigitPrecision = 3;
		private static readonly double GbSize = 1000;

		private readonly IRemoteAccessService remoteAccessService;
		private readonly IViewService viewService;
		private readonly Func<IRemoteAccessUsageViewModel> remoteAccessUsageViewModelProvider;

		public RemoteAccessUsageStatusViewModel(IRemoteAccessService remoteAccessService, IViewService viewService, Func<IRemoteAccessUsageViewModel> remoteAccessUsageViewModelProvider)
		{
			this.remoteAccessService = remoteAccessService;
			this.viewService = viewService;
			this.remoteAccessUsageViewModelProvider = remoteAccessUsageViewModelProvider;

			this.ShowStatusCommand = new RelayCommand(this.ShowStatus);
		}

		public ICommand ShowStatusCommand { get; }

		public string StatusText
		{
			get { return this.Get<string>(); }
			set { this.Set(value); }
		}

		public override void OnLoaded()
		{
			RemoteAccessUsage remoteAccessUsage = this.remoteAccessService.GetRemoteAccessUsage();
			this.SetRemoteAccessUsageStatusText(remoteAccessUsage);

			this.remoteAccessService.RemoteAccessUsageUpdated += this.OnRemoteAccessUpdated;
		}

		public override void OnUnloaded()
		{
			this.remoteAccessService.RemoteAccessUsageUpdated -= this.OnRemoteAccessUpdated;
		}

		private void OnRemoteAccessUpdated(object sender, RemoteAccessUsageEventArgs e)
		{
			this.SetRemoteAccessUsageStatusText(e.RemoteAccessUsage);
		}

		private void SetRemoteAccessUsageStatusText(RemoteAccessUsage remoteAccessUsage)
		{
			// All is true for an empty set, so usage with no connection types also gives empty
			// text.
			bool isConnectedToMyTelvonex = remoteAccessUsage.ConnectionTypes.All(t => t.Value == RemoteAccessConnectionType.None);
			if (isConnectedToMyTelvonex)
			{
				this.StatusText = string.Empty;
				return;
			}

			// Unlimited data takes precedence over both the overage and the remaining-data text.
			if (remoteAccessUsage.IsUnlimited)
			{
				this.StatusText = Properties.Resources.RemoteAccessUsageStatusViewModel_Unlimited_data;
				return;
			}

			// if there is overage and there is no data left then show overage info
			if (remoteAccessUsage.UsedOverage > 0 && remoteAccessUsage.DataLeft == 0)
			{
				// Overage is shown only when data left is exactly zero and some overage is used;
				// e.g. UsedOverage 1234 shows as 1.234.
				double overageGb = remoteAccessUsage.UsedOverage / GbSize;
				this.StatusText = string.Format(
					CultureInfo.InvariantCulture,
					Properties.Resources.RemoteAccessUsageStatusViewModel_Overage,
					Math.Round(overageGb, DigitPrecision));
				return;
			}

			// Otherwise the remaining data is shown even when it is zero; e.g. DataLeft 12345
			// becomes 12.345.
			double dataLeftGb = remoteAccessUsage.DataLeft / GbSize;
			this.StatusText =
				string.Format(CultureInfo.InvariantCulture, Properties.Resources.RemoteAccessUsageStatusViewModel_GB, Math.Round(dataLeftGb, DigitPrecision));
		}

		/// <summary>
		/// Every invocation asks the provider for a view model to hand to the new dialog.
		/// </summary>
		private void ShowStatus()
		{
			this.viewService.ShowDialog<RemoteAccessUsageDialog>(this, this.remoteAccessUsageViewModelProvider());
		}
	}
}

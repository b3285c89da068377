using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Management.Common.InvalidDevices;
using Client.Management.DevicePassword.Internal;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword
{
	/// <summary>
	/// A command for listing users.
	/// </summary>
	public class ListUsersCommand : CommandBase
	{
		private readonly IDeviceUserService deviceUserService;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListUsersCommand"/> class.
		/// </summary>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		public ListUsersCommand(ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices)
			: this(ServiceLocator.Get<IViewService>(), ServiceLocator.Get<IDeviceUserService>(), owner, selectedDevices)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ListUsersCommand"/> class.
		/// </summary>
		/// <param name="viewService">An instance of ViewService.</param>
		/// <param name="deviceUserService">An instance of DeviceUserService.</param>
		/// <param name="owner">The owner of this command.</param>
		/// <param name="selectedDevices">The selected devices.</param>
		public ListUsersCommand(IViewService viewService, IDeviceUserService deviceUserService, ViewModelBase owner, Func<IEnumerable<IdDto>> selectedDevices)
			: base(viewService, owner, selectedDevices)
		{
			this.deviceUserService = deviceUserService;
		}

		/// <inheritdoc/>
		public override void Execute(object parameter)
		{
			// ICommand.Execute is synchronous, so the listing task is started here and not
			// awaited.
			ExecuteAsync().CrashOnFaulted();
		}

		private async Task ExecuteAsync()
		{
			Log.Info("ControlEvent - Listing users.");

			// A null result ends the command without a dialog. An empty list still opens it.
			IList<DeviceUsersDto> devices = await deviceUserService.TryGetDeviceUsersAsync(Owner, SelectedDevices().ToList());
			if (devices != null)
			{
				ShowDialog(devices);
			}
		}

		private void ShowDialog(IEnumerable<DeviceUsersDto> devices)
		{
			// The dialog receives every device returned, including any without users.
			var viewModel = new ListUsersDialogViewModel(devices);

			ViewService.ShowDialog<ListUsersDialog>(Owner, viewModel);
		}
	}
}

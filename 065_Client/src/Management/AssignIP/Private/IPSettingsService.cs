/*
 * Runs the assign-IP network operations behind a progress dialog with telemetry: finding free
 * addresses, checking whether one address is free, and confirming that devices can be discovered
 * locally. Each public method checks its arguments, then passes an async lambda to the progress
 * service, which supplies the dialog model and a cancellation token. The lambda sets the title,
 * message and error text, then awaits the facade, with the server id cast to its DTO. Discovery
 * ends in a Yes/No warning when fewer devices are found locally than were requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.AssignIp;

namespace Client.Management.AssignIP.Private
{
	internal class IPSettingsService : IIPSettingsService
	{
		private readonly IViewService viewService;
		private readonly IAssignIPAddressFacade assignIpAddressFacade;
		private readonly IProgressService progressService;
		/// <summary>
		/// This delay runs before discovery starts. It honours the dialog's cancellation token, so
		/// cancelling during the wait ends the operation.
		/// </summary>
		private readonly TimeSpan discoveryStartupDelay = TimeSpan.FromSeconds(3);

		public IPSettingsService(IViewService viewService, IAssignIPAddressFacade assignIpAddressFacade, IProgressService progressService)
		{
			this.viewService = viewService;
			this.assignIpAddressFacade = assignIpAddressFacade;
			this.progressService = progressService;
		}

		public Task<IList<string>> FindFreeAddressesAsync(Window owner, ServerId serverId, string ipAddressRange, int count, string subnetMask)
		{
			Parameter.RequiresNotNull(owner);
			Parameter.RequiresNotNullOrWhiteSpace(ipAddressRange);
			Parameter.RequiresNotNullOrWhiteSpace(subnetMask);

			return progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
			{
				// These dialogs take the owner window's title, whereas discovery uses the fixed
				// assign-IP title.
				model.Title = owner.Title;
				model.Message = Resources.CameraManagement_SearchingForAvailableAddresses;
				model.AddErrorMessage<Exception>(Resources.CameraManagement_AssignIP_FailedFind);

				// count is passed straight through; how many addresses come back is left to the
				// facade.
				return await assignIpAddressFacade.SearchForAvailableIPAddressesAsync((ServerIdDto)serverId, ipAddressRange, count, subnetMask, ct);
			}, UserInteractionTelemetryResources.SearchingForAvailableAddresses);
		}

		public Task<bool> IsAddressAvailableAsync(Window owner, ServerId serverId, string ipAddress)
		{
			Parameter.RequiresNotNull(owner);
			Parameter.RequiresNotNullOrWhiteSpace(ipAddress);

			return progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
			{
				model.Title = owner.Title;
				model.Message = Resources.CameraManagement_CheckingIfAddressIsAvailable;
				model.AddErrorMessage<Exception>(Resources.CameraManagement_AssignIP_FailedAddressAvailable);

				return await assignIpAddressFacade.IsAddressAvailableAsync((ServerIdDto)serverId, ipAddress, ct);
			}, UserInteractionTelemetryResources.CheckingIfAddressIsAvailable);
		}

		public Task<bool> FindDiscoverableDeviceAsync(Window owner, ServerId serverId, DeviceModel device)
		{
			Parameter.RequiresNotNull(owner);
			Parameter.RequiresNotNull(device);

			// The single device is wrapped in a one-item list so it takes the batch path, which
			// picks the singular progress message.
			return FindDiscoverableDevicesAsync(owner, serverId, new List<DeviceModel>() { device });
		}

		public Task<bool> FindDiscoverableDevicesAsync(Window owner, ServerId serverId, IList<DeviceModel> devices)
		{
			Parameter.RequiresNotNull(owner);
			Parameter.RequiresNotNull(devices);

			return progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
			{
				model.Title = Resources.CameraManagement_AssignIP;
				model.Message = devices.Count == 1
					? Resources.CameraManagement_AssignIPLocatingDevice
					: Resources.CameraManagement_AssignIPLocatingDevices;
				model.AddErrorMessage<Exception>(Resources.CameraManagement_AssignIP_FailedFindDiscoverable);

				await Task.Delay(discoveryStartupDelay, ct);

				var ids = devices.Select(d => d.Id.Value).ToList();
				var findResult = await assignIpAddressFacade.DiscoverLocalInListAsync((ServerIdDto)serverId, ids, ct);
				// Only the counts are compared. For example, if three devices are requested and
				// two come back, the progress dialog is hidden and a Yes/No warning decides the
				// result: Yes gives true, No gives false.
				if (findResult.Count != devices.Count)
				{
					model.Hide();
					return viewService.ShowMessageBoxWithTelemetry(owner, Resources.CameraManagement_AssignIPWarnNonLocalDevices, Resources.CameraManagement_AssignIP, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.AssignIpToNonLocalDevices) == MessageBoxResult.Yes;
				}
				return true;
			}, UserInteractionTelemetryResources.LocatingDevice);
		}
	}
}

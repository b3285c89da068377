/*
 * Guards camera-dependent configuration by checking the cached camera list. When that list is
 * empty, it offers to take the user to device discovery.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using System;
using System.Windows;
using WindowsClientApi.Common;

namespace Client.Configuration.Cameras.CameraConfiguration;

internal static class AcsConfiguration
{
	internal static void GoToCameraDiscovery()
	{
		ServiceLocator.Get<Client.Configuration.Tab.IConfigurationPageService>().GoToConfigurationPage(Client.Configuration.Tab.ConfigureItemId.DeviceDiscovery);
	}

	/// <summary>
	/// Returns true only when the camera cache holds at least one camera. Otherwise it shows an
	/// OK/Cancel prompt, navigates to discovery on OK, and returns false either way, so callers
	/// should stop.
	/// </summary>
	internal static bool AddCamerasIfMissing(Window owner, IViewService viewService)
	{
		if (owner == null) throw new System.ArgumentNullException(nameof(owner));
		if (!ServiceLocator.Get<Client.Common.Cache.Cameras.ICameraCacheService>().CameraList.IsEmpty<Client.Common.Cameras.Data.CameraModel>())
		{
			return true;
		}
		if (viewService.ShowMessageBoxWithTelemetry(owner, Client.Properties.Resources.NoCameras_Message, Client.Properties.Resources.NoCameras_Title, System.Windows.MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, Client.Common.Telemetering.UserInteractionTelemetryResources.NoCamerasInstalled) == MessageBoxResult.OK)
		{
			GoToCameraDiscovery();
		}
		return false;
	}
}

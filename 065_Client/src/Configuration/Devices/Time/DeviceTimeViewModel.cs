/*
 * Describes one device's NTP time state for display. The constructor copies the server selection,
 * source type, available server list, settings DTO and flags, and derives the device clock from
 * the server clock. NtpStatus folds HasError into the device's composite status. Most values are
 * observable properties stored through Get and Set, while HasError, NtpSettings and NtpServers are
 * plain auto-properties.
 */
using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.Common;
using Client.Management.Common.Devices;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.Time
{
	public class DeviceTimeViewModel : DeviceViewModel
	{
		public DeviceTimeViewModel(IServerInformationService serverInformationService,
			Func<DeviceModel, IDeviceToolTipViewModel> toolTipProvider,
			DeviceModel deviceModel, bool isEnabled, NtpSourceType? ntpSource,
			NtpServerModel primaryNtpServer, NtpServerModel secondaryNtpServer,
			IReadOnlyList<string> ntpServers, DeviceNtpSettingsDto ntpSettings, DateTime serverUtcTime,
			bool isTimeSyncWarningsEnabled, bool optOutAutomaticTimeZone, bool hasError = false)
			: base(serverInformationService, toolTipProvider, deviceModel)
		{
			IsEnabled = isEnabled;
			NtpSource = ntpSource;
			PrimaryNtpServer = primaryNtpServer;
			SecondaryNtpServer = secondaryNtpServer;
			NtpServers = ntpServers;
			NtpSettings = ntpSettings;
			HasError = hasError;
			// ntpSettings is dereferenced here, so it must not be null. The device time is the
			// server UTC time shifted by the device's offset: for example, 12:00:00 with a
			// difference of +5 seconds gives 12:00:05.
			DeviceTimeDifference = ntpSettings.DeviceTimeDifference;
			DeviceUtcTime = serverUtcTime + ntpSettings.DeviceTimeDifference;
			IsTimeSyncWarningsEnabled = isTimeSyncWarningsEnabled;
			OptOutAutomaticTimeZone = optOutAutomaticTimeZone;
		}

		/// <summary>
		/// Only an Ok device is downgraded: Ok with HasError gives Failure, while any other device
		/// status is shown unchanged whether HasError is set or not.
		/// </summary>
		public CompositeStatus NtpStatus =>
			Device.CompositeStatus == CompositeStatus.Ok && HasError ? CompositeStatus.Failure : Device.CompositeStatus;

		public bool HasError { get; set; }
		public ApiModeDto ApiMode => Device.ApiMode;
		public DeviceNtpSettingsDto NtpSettings { get; set; }
		public IReadOnlyList<string> NtpServers { get; set; }

		public bool IsEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public NtpSourceType? NtpSource
		{
			get => Get<NtpSourceType?>();
			set => Set(value);
		}

		public NtpServerModel PrimaryNtpServer
		{
			get => Get<NtpServerModel>();
			set => Set(value);
		}

		public NtpServerModel SecondaryNtpServer
		{
			get => Get<NtpServerModel>();
			set => Set(value);
		}

		public bool IsTimeSyncWarningsEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public TimeSpan? DeviceTimeDifference
		{
			get => Get<TimeSpan?>();
			set => Set(value);
		}

		public DateTime? DeviceUtcTime
		{
			get => Get<DateTime?>();
			set => Set(value);
		}

		public bool OptOutAutomaticTimeZone
		{
			get => Get<bool>();
			set => Set(value);
		}
	}
}

/*
 * Holds a device's editable NTP time settings as observable properties stored through the
 * ViewModelBase Get and Set helpers. IsPrimaryNtpEnabled and IsSecondaryNtpEnabled are computed
 * from IsNtpEnabled, SelectedNtpSource and SupportsMultipleServers, so the setters of those inputs
 * raise change notification for every property. Some setters also adjust related values: switching
 * the source from DHCP to Static fills in missing server defaults, and toggling UseSecondaryNtp
 * keeps SecondaryNtpHostnameSource in step. IsValid, Clone and value equality let callers check,
 * copy and compare a settings snapshot.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DateAndTime.Ntp;

namespace Client.Configuration.Devices.Time
{
	public class DeviceTimeSettings : ViewModelBase
	{
		public DeviceTimeSettings()
		{
			// Both server fields get a NotEmptyValidator that asks for a hostname or IP address,
			// while IsValid performs its own blank check through IsPrimaryNtpValid and
			// IsSecondaryNtpValid.
			RegisterValidators(() => PrimaryNtpServer, new NotEmptyValidator(Resources.ValidationRules_EnterValidHostnameOrIPAddress));
			RegisterValidators(() => SecondaryNtpServer, new NotEmptyValidator(Resources.ValidationRules_EnterValidHostnameOrIPAddress));
		}

		public bool? IsTimeSyncWarningsEnabled
		{
			get => Get<bool?>();
			set => Set(value);
		}

		public bool? IsOptOutAutomaticTimeZoneEnabled
		{
			get => Get<bool?>();
			set => Set(value);
		}

		public bool? IsNtpEnabled
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				// Notifying all properties refreshes the computed IsPrimaryNtpEnabled and
				// IsSecondaryNtpEnabled, which have no setters to raise their own change.
				NotifyAllPropertiesChanged();
			}
		}

		public bool IsPrimaryNtpEnabled
		{
			get
			{
				// A null IsNtpEnabled counts as enabled, so only an explicit false disables the
				// primary server, as does a DHCP source. A null source is read as the enum's
				// default value.
				var isNtpEnabled = IsNtpEnabled != false;
				return isNtpEnabled && SelectedNtpSource.GetValueOrDefault() != NtpSourceType.DHCP;
			}
		}

		public bool IsSecondaryNtpEnabled
		{
			get
			{
				var isNtpEnabled = IsNtpEnabled != false;
				return isNtpEnabled && SelectedNtpSource.GetValueOrDefault() != NtpSourceType.DHCP && SupportsMultipleServers;
			}
		}

		public bool? UseSecondaryNtp
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				// The source is captured once, so the second check sees the value from before the
				// first check may have changed it. Turning the secondary server off moves a
				// non-None source to None, and turning it on moves None to Manual. A null source
				// is not equal to None, so false still sets None, but true leaves null untouched.
				var secondaryNtpHostnameSource = SecondaryNtpHostnameSource;

				if (secondaryNtpHostnameSource != NtpHostnameSource.None && value == false)
				{
					SecondaryNtpHostnameSource = NtpHostnameSource.None;
				}
				if (secondaryNtpHostnameSource == NtpHostnameSource.None && value == true)
				{
					SecondaryNtpHostnameSource = NtpHostnameSource.Manual;
				}
			}
		}

		public NtpSourceType? SelectedNtpSource
		{
			get => Get<NtpSourceType?>();
			set
			{
				// The old value is read before Set, which is how the DHCP-to-Static switch is
				// detected. SetStaticSourceSettings therefore runs before the new source is stored
				// and before notification.
				if (SelectedNtpSource.GetValueOrDefault() == NtpSourceType.DHCP && value == NtpSourceType.Static)
				{
					SetStaticSourceSettings();
				}

				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		public string PrimaryNtpServer
		{
			get => Get<string>();
			set => Set(value);
		}

		public string SecondaryNtpServer
		{
			get => Get<string>();
			set => Set(value);
		}

		public NtpHostnameSource? PrimaryNtpHostnameSource
		{
			get => Get<NtpHostnameSource?>();
			set => Set(value);
		}

		public NtpHostnameSource? SecondaryNtpHostnameSource
		{
			get => Get<NtpHostnameSource?>();
			set => Set(value);
		}

		public bool SupportsMultipleServers
		{
			get => Get<bool>();
			set
			{
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		public bool IsValid()
		{
			return IsPrimaryNtpValid() && IsSecondaryNtpValid();
		}

		public DeviceTimeSettings Clone()
		{
			// Properties are assigned through their setters in the listed order, so setter side
			// effects run on the new object. For example, UseSecondaryNtp false turns a copied
			// Manual secondary source into None.
			return new DeviceTimeSettings
			{
				IsTimeSyncWarningsEnabled = IsTimeSyncWarningsEnabled,
				PrimaryNtpServer = PrimaryNtpServer,
				SecondaryNtpServer = SecondaryNtpServer,
				PrimaryNtpHostnameSource = PrimaryNtpHostnameSource,
				SecondaryNtpHostnameSource = SecondaryNtpHostnameSource,
				SupportsMultipleServers = SupportsMultipleServers,
				IsNtpEnabled = IsNtpEnabled,
				SelectedNtpSource = SelectedNtpSource,
				UseSecondaryNtp = UseSecondaryNtp,
				IsOptOutAutomaticTimeZoneEnabled = IsOptOutAutomaticTimeZoneEnabled
			};
		}

		public override int GetHashCode()
		{
			// HashCode.Combine accepts at most eight values, so the first eight are combined first
			// and that result is joined with the remaining three. SupportsMultipleServers enters
			// only through IsSecondaryNtpEnabled, matching Equals.
			return HashCode.Combine(HashCode.Combine(SecondaryNtpHostnameSource, IsPrimaryNtpEnabled, IsSecondaryNtpEnabled, PrimaryNtpServer, SecondaryNtpServer, SelectedNtpSource, PrimaryNtpHostnameSource, IsNtpEnabled), IsTimeSyncWarningsEnabled, UseSecondaryNtp, IsOptOutAutomaticTimeZoneEnabled);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact same runtime type, so a derived instance never equals a base
			// instance.
			if (obj.GetType() != GetType()) return false;
			return Equals((DeviceTimeSettings)obj);
		}

		protected bool Equals(DeviceTimeSettings other)
		{
			return IsTimeSyncWarningsEnabled == other.IsTimeSyncWarningsEnabled && IsNtpEnabled == other.IsNtpEnabled && IsPrimaryNtpEnabled == other.IsPrimaryNtpEnabled && IsSecondaryNtpEnabled == other.IsSecondaryNtpEnabled && PrimaryNtpServer == other.PrimaryNtpServer && SecondaryNtpServer == other.SecondaryNtpServer && SelectedNtpSource == other.SelectedNtpSource && PrimaryNtpHostnameSource == other.PrimaryNtpHostnameSource && SecondaryNtpHostnameSource == other.SecondaryNtpHostnameSource && UseSecondaryNtp == other.UseSecondaryNtp && IsOptOutAutomaticTimeZoneEnabled == other.IsOptOutAutomaticTimeZoneEnabled;
		}

		/// <summary>
		/// Returns false only when the primary server applies (enabled, not DHCP, hostname source
		/// Manual or unset) and its text is non-null but blank, so a null server string passes. For
		/// example, Manual with a blank server fails, while CameraStation with the same blank
		/// server passes.
		/// </summary>
		private bool IsPrimaryNtpValid()
		{
			if (IsPrimaryNtpEnabled && SelectedNtpSource.GetValueOrDefault() != NtpSourceType.DHCP && 
				(PrimaryNtpHostnameSource.GetValueOrDefault() == NtpHostnameSource.Manual || !PrimaryNtpHostnameSource.HasValue) && 
				PrimaryNtpServer != null)
			{
				return !string.IsNullOrWhiteSpace(PrimaryNtpServer);
			}

			return true;
		}

		private bool IsSecondaryNtpValid()
		{
			// Mirrors the primary check for the secondary server, which also needs
			// SupportsMultipleServers through IsSecondaryNtpEnabled.
			if (IsSecondaryNtpEnabled && SelectedNtpSource.GetValueOrDefault() != NtpSourceType.DHCP &&
				(SecondaryNtpHostnameSource.GetValueOrDefault() == NtpHostnameSource.Manual || !SecondaryNtpHostnameSource.HasValue) &&
				SecondaryNtpServer != null)
			{
				return !string.IsNullOrWhiteSpace(SecondaryNtpServer);
			}

			return true;
		}

		private void SetStaticSourceSettings()
		{
			// Fills only values that are still null and keeps any existing ones. The empty strings
			// fail validation only when their hostname source is Manual or unset, so the defaults
			// CameraStation and None leave a fresh static setup valid.
			PrimaryNtpServer ??= string.Empty;
			SecondaryNtpServer ??= string.Empty;
			PrimaryNtpHostnameSource ??= NtpHostnameSource.CameraStation;

			if (SecondaryNtpHostnameSource.HasValue == false)
			{
				SecondaryNtpHostnameSource = NtpHostnameSource.None;
				// The source is already None here, so the UseSecondaryNtp setter leaves it
				// unchanged, because it only clears a non-None source.
				UseSecondaryNtp = false;
			}
		}
	}
}

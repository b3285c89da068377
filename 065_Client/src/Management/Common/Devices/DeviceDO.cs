/*
 * Holds the data for one managed device as WPF dependency properties on top of a DbDo record with
 * an id, a version and a server id. Changes to Address or HostName are handled by
 * UpdateDisplayAddress, which recomputes the read-only DisplayAddress. Changes to NetworkStatus or
 * MaintenanceStatus raise the matching event. UpdateObject overwrites this instance with another
 * instance's values and reports whether the id or version differ. Clone builds a separate copy
 * with its own NetworkSettings.
 */
using System;
using Client.Common;
using Client.Common.Network;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Management.AssignIP.Data;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.ClientCommunication.Servers;
using CA.Core;
using System.Windows;

namespace Client.Management.Common.Devices
{
	public class DeviceDO : DbDo, ICloneable
	{
		public event EventHandler MaintenanceStatusUpdated;
		public event EventHandler NetworkStatusUpdated;

		/// <summary>
		/// Subscribes empty handlers to both events so they are never null, which lets the status
		/// change callbacks invoke them without a null check.
		/// </summary>
		public DeviceDO(int? id, int? version, ServerId serverId)
			: base(id, version, serverId)
		{
			MaintenanceStatusUpdated += delegate { };
			NetworkStatusUpdated += delegate { };
		}


		public string Model
		{
			get { return (string)GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}

		public ProductType ProductType
		{
			get { return (ProductType)GetValue(ProductTypeProperty); }
			set { SetValue(ProductTypeProperty, value); }
		}

		public Address Address
		{
			get { return (Address)GetValue(AddressProperty); }
			set { SetValue(AddressProperty, value); }
		}

		/// <summary>
		/// Set only by UpdateDisplayAddress and by UpdateObject; outside code can only read it.
		/// </summary>
		public Address DisplayAddress
		{
			get { return (Address)GetValue(DisplayAddressProperty); }
			private set { SetValue(DisplayAddressProperty, value); }
		}

		public string HostName
		{
			get { return (string)GetValue(HostNameProperty); }
			set { SetValue(HostNameProperty, value); }
		}

		public NetworkSettingsDO NetworkSettings
		{
			get { return (NetworkSettingsDO)GetValue(NetworkSettingsProperty); }
			set { SetValue(NetworkSettingsProperty, value); }
		}

		public int Port
		{
			get { return (int)GetValue(PortProperty); }
			set { SetValue(PortProperty, value); }
		}

		public string UserName
		{
			get { return (string)GetValue(UserNameProperty); }
			set { SetValue(UserNameProperty, value); }
		}

		/// <summary>
		/// A plain property, not a dependency property, so setting it triggers no callback;
		/// UpdateObject and Clone copy it explicitly.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Neither UpdateObject nor Clone copies this flag, so a clone starts with false.
		/// </summary>
		public bool IsPasswordChanged { get; set; }

		public int VideoSourceCount
		{
			get { return (int)GetValue(VideoSourceCountProperty); }
			set { SetValue(VideoSourceCountProperty, value); }
		}

		public int ViewCount
		{
			get { return (int)GetValue(ViewCountProperty); }
			set { SetValue(ViewCountProperty, value); }
		}

		public string SerialNumber
		{
			get { return (string)GetValue(SerialNumberProperty); }
			set { SetValue(SerialNumberProperty, value); }
		}

		public SoftwareVersion FirmwareVersion
		{
			get { return (SoftwareVersion)GetValue(FirmwareVersionProperty); }
			set { SetValue(FirmwareVersionProperty, value); }
		}

		/// <summary>
		/// Creates a new ComparableName from the current Name on every read.
		/// </summary>
		public ComparableName SortableName
		{
			get { return new ComparableName(Name); }
		}

		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public readonly static DependencyProperty ModelProperty = DependencyProperty.Register(
			"Model",
			typeof(string),
			typeof(DeviceDO));

		public readonly static DependencyProperty ProductTypeProperty = DependencyProperty.Register(
			"ProductType",
			typeof(ProductType),
			typeof(DeviceDO));

		public readonly static DependencyProperty AddressProperty = DependencyProperty.Register(
			"Address",
			typeof(Address),
			typeof(DeviceDO),
			new PropertyMetadata(AddressChanged));

		public readonly static DependencyProperty DisplayAddressProperty = DependencyProperty.Register(
			"DisplayAddress",
			typeof(Address),
			typeof(DeviceDO));

		public readonly static DependencyProperty HostNameProperty = DependencyProperty.Register(
			"HostName",
			typeof(string),
			typeof(DeviceDO),
			new PropertyMetadata(HostNameChanged));

		public readonly static DependencyProperty NetworkSettingsProperty = DependencyProperty.Register(
			"NetworkSettings",
			typeof(NetworkSettingsDO),
			typeof(DeviceDO));

		/// <summary>
		/// Port defaults to 80 until it is set.
		/// </summary>
		public readonly static DependencyProperty PortProperty = DependencyProperty.Register(
			"Port",
			typeof(int),
			typeof(DeviceDO),
			new PropertyMetadata(80));

		public readonly static DependencyProperty UserNameProperty = DependencyProperty.Register(
			"UserName",
			typeof(string),
			typeof(DeviceDO));

		public readonly static DependencyProperty VideoSourceCountProperty = DependencyProperty.Register(
			"VideoSourceCount",
			typeof(int),
			typeof(DeviceDO));

		public readonly static DependencyProperty ViewCountProperty = DependencyProperty.Register(
			"ViewCount",
			typeof(int),
			typeof(DeviceDO));

		public readonly static DependencyProperty SerialNumberProperty = DependencyProperty.Register(
			"SerialNumber",
			typeof(string),
			typeof(DeviceDO));

		public readonly static DependencyProperty FirmwareVersionProperty = DependencyProperty.Register(
			"FirmwareVersion",
			typeof(SoftwareVersion),
			typeof(DeviceDO));

		public readonly static DependencyProperty NameProperty = DependencyProperty.Register(
			"Name",
			typeof(string),
			typeof(DeviceDO));

		public NetworkStatus NetworkStatus
		{
			get { return (NetworkStatus)GetValue(NetworkStatusProperty); }
			set { SetValue(NetworkStatusProperty, value); }
		}

		public MaintenanceStatus MaintenanceStatus
		{
			get { return (MaintenanceStatus)GetValue(MaintenanceStatusProperty); }
			set { SetValue(MaintenanceStatusProperty, value); }
		}

		/// <summary>
		/// Private, so the status can only be changed through the NetworkStatus property.
		/// </summary>
		private readonly static DependencyProperty NetworkStatusProperty = DependencyProperty.Register(
			"NetworkStatus",
			typeof(NetworkStatus),
			typeof(DeviceDO),
			new PropertyMetadata(NetworkStatusChanged));

		private readonly static DependencyProperty MaintenanceStatusProperty = DependencyProperty.Register(
			"MaintenanceStatus",
			typeof(MaintenanceStatus),
			typeof(DeviceDO),
			new PropertyMetadata(MaintenanceStatusChanged));

		/// <summary>
		/// The result depends only on identity: for the same Id 5 with Version 3 here and 4 in the
		/// source, changed is true, while equal Id and Version give false even if other fields
		/// differ.
		/// </summary>
		protected override bool UpdateObject(DbDo dependencyObject)
		{
			DeviceDO dependencyObj = (DeviceDO)dependencyObject;
			// Store changes
			bool changed = !(dependencyObj.Id == Id &&
					  dependencyObj.Version == Version);
			Id = dependencyObj.Id;
			Version = dependencyObj.Version;
			// Setting Address runs AddressChanged, which recomputes DisplayAddress from this
			// object's own HostName; the next line then overwrites it with the source's
			// DisplayAddress, so the final value matches the source.
			Address = dependencyObj.Address;
			DisplayAddress = dependencyObj.DisplayAddress;
			ProductType = dependencyObj.ProductType;
			Port = dependencyObj.Port;
			UserName = dependencyObj.UserName;
			Password = dependencyObj.Password;
			SerialNumber = dependencyObj.SerialNumber;
			Model = dependencyObj.Model;
			VideoSourceCount = dependencyObj.VideoSourceCount;
			ViewCount = dependencyObj.ViewCount;
			// Clones the network settings so the two objects do not share one NetworkSettingsDO; a
			// null source value stays null.
			NetworkSettings = dependencyObj.NetworkSettings != null ? (NetworkSettingsDO)dependencyObj.NetworkSettings.Clone() : null;
			FirmwareVersion = dependencyObj.FirmwareVersion;
			Name = dependencyObj.Name;
			// The callbacks, and so the update events, run only when the value actually differs
			// from the current one.
			NetworkStatus = dependencyObj.NetworkStatus;
			MaintenanceStatus = dependencyObj.MaintenanceStatus;

			return changed;
		}

		private static void AddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UpdateDisplayAddress(d as DeviceDO);
		}

		private static void HostNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UpdateDisplayAddress(d as DeviceDO);
		}

		private static void NetworkStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dependencyObj = d as DeviceDO;
			// Raises the event with the changed object as sender and empty arguments.
			dependencyObj.NetworkStatusUpdated(d, EventArgs.Empty);
		}

		private static void MaintenanceStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dependencyObj = d as DeviceDO;
			dependencyObj.MaintenanceStatusUpdated(d, EventArgs.Empty);
		}

		private static void UpdateDisplayAddress(DeviceDO device)
		{
			if (device == null)
			{
				return;
			}
			// A non-empty HostName takes precedence: HostName "cam1" gives a new Address("cam1"),
			// while a null or empty HostName falls back to Address.
			device.DisplayAddress = !String.IsNullOrEmpty(device.HostName) ? new Address(device.HostName) : device.Address;
		}

		public object Clone()
		{
			// Id, Version and ServerId go through the constructor; every other value is set
			// through its property.
			DeviceDO newDevice = new DeviceDO(Id, Version, ServerId);
			newDevice.Model = Model;
			newDevice.ProductType = ProductType;
			// Address is set before HostName; each setter recomputes DisplayAddress, so the copy
			// ends with the value derived from both, as in the source.
			newDevice.Address = Address;
			newDevice.HostName = HostName;
			newDevice.NetworkSettings = NetworkSettings != null ? (NetworkSettingsDO)NetworkSettings.Clone() : null;
			newDevice.Port = Port;
			newDevice.UserName = UserName;
			newDevice.Password = Password;
			newDevice.VideoSourceCount = VideoSourceCount;
			newDevice.ViewCount = ViewCount;
			newDevice.SerialNumber = SerialNumber;
			newDevice.FirmwareVersion = FirmwareVersion;
			newDevice.Name = Name;
			// Setting the statuses runs the change callbacks on the new object, whose events so
			// far have only the empty handlers.
			newDevice.NetworkStatus = NetworkStatus;
			newDevice.MaintenanceStatus = MaintenanceStatus;
			return newDevice;
		}
	}
}

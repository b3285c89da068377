using Client.Configuration.Devices.AddEditDevices.Wizard;
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using Telvonex.UI.Mvvm;
	using Client.Common.Cameras;
	using Client.Common.Snapshots;
	using Client.Common.UI.Controls.CustomToolTip;
	using Client.Configuration.Cameras.SetupWizard.Private.Configure.Import;
	using Client.Properties;
	using WindowsClientApi.Video.CameraInstallation;

	/// <inheritdoc />
	/// <summary>
	/// View model of a discovered camera that is being configured
	/// </summary>
	public class ConfigureDiscoveredCamera : ViewModelBase, IFilterable, IConfigureDiscoveredCamera
	{
		private readonly IDiscoveryCameraSnapshotService discoveryCameraSnapshotService;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigureDiscoveredCamera"/> class.
		/// </summary>
		public ConfigureDiscoveredCamera(
			IDiscoveryCameraSnapshotService discoveryCameraSnapshotService,
			DiscoveredCamera camera,
			Func<IConfigureDiscoveredCamera, IPreInstalledCameraToolTipViewModel> toolTipProvider)
		{
			this.discoveryCameraSnapshotService = discoveryCameraSnapshotService;
			this.Camera = camera;
			this.DisplayName = new CameraDisplayName(this.Camera.Name);
			// New cameras start with 90 days of retention; going through the string setter also
			// sets RetentionTime to 90 days.
			this.RetentionTimeString = 90.ToString(CultureInfo.CurrentCulture);
			this.ToolTipViewModel = toolTipProvider(this);
			// Recording profile parameters are tied to the server that discovered the camera.
			this.RecordingProfileParameters = new RecordingProfileParametersDto(camera.ServerId);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the recording method has set default values for recording type and frame rate.
		/// This to make sure that the changed value is taken into consideration.
		/// </summary>
		public bool IsDefaultValuesSet { get; set; }

		/// <summary>
		/// Gets the associated camera
		/// </summary>
		public DiscoveredCamera Camera { get; }

		/// <summary>
		/// Gets or sets site designer cameras.
		/// </summary>
		public IEnumerable<SiteDesignerCamera> SiteDesignerCameras
		{
			get => this.Get<IEnumerable<SiteDesignerCamera>>();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets selected site designer camera.
		/// </summary>
		public SiteDesignerCamera SelectedSiteDesignerCamera
		{
			get => this.Get<SiteDesignerCamera>();
			set => this.Set(value);
		}

		#region Information

		/// <summary>
		/// gets the MAC address of the camera
		/// </summary>
		public string MacAddress => this.Camera.MacAddress;

		/// <summary>
		/// Gets the camera address
		/// </summary>
		public DisplayAddress DisplayAddress => this.Camera.DisplayAddress;

		/// <summary>
		/// Gets the Manufacturer of the camera
		/// </summary>
		public string Manufacturer => this.Camera.Manufacturer;

		/// <summary>
		/// Gets the Model name of the camera
		/// </summary>
		public string Model => this.Camera.Model;

		/// <summary>
		/// Gets or sets the display name of the camera.
		/// </summary>
		public CameraDisplayName DisplayName
		{
			get
			{
				// The getter rebuilds the name from the camera, so the camera object stays the
				// single source of truth for the name.
				return (CameraDisplayName)this.Camera.Name;
			}
			set
			{
				// The camera is updated before notification, so listeners read the new name
				// through the getter.
				this.Camera.Name = value.Name;
				this.Set(value);
			}
		}

		#endregion

		#region configuration

		/// <summary>
		/// Gets or sets the recording types possible for the camera
		/// </summary>
		public IDictionary<RecordingType, string> RecordingTypes
		{
			get
			{
				return this.Camera.RecordingTypes;
			}
			set
			{
				this.Camera.RecordingTypes = value;
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the selected recording type of the camera
		/// </summary>
		public RecordingType SelectedRecordingType
		{
			get
			{
				return this.Camera.RecordingType;
			}
			set
			{
				this.Camera.RecordingType = value;
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the disk of the camera
		/// </summary>
		public object RecordingDisk
		{
			get
			{
				return this.Camera.RecordingDisk;
			}
			set
			{
				// Values that are not DriveInfoData store null on the camera, but the raw value is
				// still passed to Set.
				this.Camera.RecordingDisk = value as DriveInfoData;
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the retention time of the camera
		/// </summary>
		public TimeSpan? RetentionTime
		{
			get
			{
				return this.Camera.RetentionTime;
			}
			set
			{
				this.Camera.RetentionTime = value;
				this.Set(value);
			}
		}

		/// <summary>
		/// Gets or sets the retention time of the camera in days as text
		/// </summary>
		public string RetentionTimeString
		{
			get
			{
				return this.Get<string>();
			}
			set
			{
				this.Set(value);
				int days;
				// Text that is not a whole number, such as "abc" or an empty string, clears the
				// retention time; "30" gives 30 days.
				if (int.TryParse(value, out days))
				{
					this.RetentionTime = TimeSpan.FromDays(days);
				}
				else
				{
					this.RetentionTime = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the password
		/// </summary>
		public string Password
		{
			get => this.Get<string>();
			set => this.Set(value);
		}

		/// <summary>
		/// Gets or sets the discovered camera's recording profile parameters.
		/// </summary>
		public RecordingProfileParametersDto RecordingProfileParameters { get; set; }

		/// <summary>
		/// Gets or sets the description of the camera.
		/// </summary>
		public string Description { get; set; }
		
		#endregion

		/// <summary>
		/// Gets or sets a mouseover style tooltip hinting potential address mismatch for non-default HTTP/HTTPS ports.
		/// </summary>
		public IPreInstalledCameraToolTipViewModel ToolTipViewModel { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the recoding method should be part of the search filter
		/// </summary>
		public bool FilterRecordingMethod { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the recoding disk should be part of the search filter
		/// </summary>
		public bool FilterStorage { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the retention time should be part of the search filter
		/// </summary>
		public bool FilterRetentionTime { get; set; }

		/// <inheritdoc />
		public object[] GetFilterableObjects()
		{
			// These fields are always searched; the flags below add the configuration columns.
			var list = new List<object>
			{
				this.DisplayName,
				this.Manufacturer,
				this.Model,
				this.DisplayAddress,
				this.MacAddress
			};

			if (this.FilterRecordingMethod)
			{
				list.Add(this.SelectedRecordingType);
			}

			if (this.FilterStorage)
			{
				list.Add(this.RecordingDisk);
			}

			if (this.FilterRetentionTime)
			{
				// The text is searched instead of the TimeSpan, so a search for "90" matches what
				// the user typed.
				list.Add(this.RetentionTimeString);
			}

			return list.ToArray();
		}

		/// <inheritdoc />
		public override void OnLoaded()
		{
			base.OnLoaded();

			// A snapshot is fetched only when none is cached, so reloading the view does not fetch
			// one again.
			if (this.Camera?.Snapshot == null)
			{
				this.discoveryCameraSnapshotService.StartRetrievingSnapshotAsync(this.Camera).FailOnFaulted();
			}
		}

		/// <inheritdoc />
		public override void OnUnloaded()
		{
			base.OnUnloaded();

			// Pending snapshot requests are cancelled when the view unloads, so no work continues
			// for a hidden camera.
			this.discoveryCameraSnapshotService.CancelRequest(this.Camera);
		}
	}
}

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    using System;
    using Client.Properties;

    /// <summary>
    /// A Site Designer device with FW settings.
    /// </summary>
    public class SiteDesignerDevice
    {
        /// <summary>
        /// Lazily created shared instance, guarded by Padlock so that two threads can never each
        /// create their own.
        /// </summary>
        private static SiteDesignerDevice instance;
        private static readonly object Padlock = new object();

        /// <summary>
        /// Gets or sets the ID of the device.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the model name of the device.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device should use DHCP.
        /// </summary>
        public bool? UseDhcp { get; set; }

        /// <summary>
        /// Gets or sets the IP address of the device.
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Gets or sets the subnet mask of the device.
        /// </summary>
        public string SubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the default router of the device.
        /// </summary>
        public string DefaultRouter { get; set; }

        /// <summary>
        /// Gets the display name of this Site Designer camera.
        /// </summary>
        public string DisplayName => Name + (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Model) ? string.Empty : " - ") + Model;

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the tooltip text for the profile.
        /// </summary>
        public string DescriptionToolTip => DisplayName + (string.IsNullOrEmpty(DisplayName) || string.IsNullOrEmpty(Description) ? string.Empty : Environment.NewLine) + Description;

        /// <summary>
        /// Gets a null device.
        /// </summary>
        public static SiteDesignerDevice NullDevice
        {
            // Every call returns the same instance once it has been created.
            get
            {
                lock (Padlock)
                {
                    // ReSharper disable once HeapView.ObjectAllocation
                    return instance ??= new SiteDesignerDevice { Name = string.Empty, Model = string.Empty, Description = Resources.SiteDesignerCamera_No_Site_Designer_camera_will_be_applied };
                }
            }
        }
    }
}

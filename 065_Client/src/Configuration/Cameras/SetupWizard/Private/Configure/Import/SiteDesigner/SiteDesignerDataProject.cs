namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// The site designer data project.
    /// </summary>
    [DataContract]
    public class SiteDesignerDataProject
    {
        /// <summary>
        /// Gets or sets the cameras.
        /// </summary>
        [DataMember(Name = "devices")]
        public IEnumerable<SiteDesignerDevice> Cameras { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember(Name = "projectName")]
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        [DataMember(Name = "modelVersion")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether audio is used.
        /// </summary>
        [DataMember(Name = "defaultUseAudio")]
        public string DefaultUseAudio { get; set; }

        /// <summary>
        /// Gets or sets the frame rate of the device.
        /// </summary>
        [DataMember(Name = "defaultFrameRate")]
        public string DefaultFrameRate { get; set; }

        /// <summary>
        /// Gets or sets the compression of the device.
        /// </summary>
        [DataMember(Name = "defaultCompression")]
        public string DefaultCompression { get; set; }

        /// <summary>
        /// Gets or sets the retention time of the device.
        /// </summary>
        [DataMember(Name = "defaultRetentionTime")]
        public string DefaultRetentionTime { get; set; }

        /// <summary>
        /// Gets or sets the day recording percentage of the device.
        /// </summary>
        [DataMember(Name = "defaultDayTriggerTime")]
        public string DefaultDayRecordingPercentage { get; set; }
        
        
        /// <summary>
        /// Gets or sets the schedules in the site designer project
        /// </summary>
        [DataMember(Name = "schedules")]
        public IEnumerable<SiteDesignerSchedule> Schedules { get; set; }
    }
}

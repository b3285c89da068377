using System;
using System.Collections.Generic;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    /// <summary>
    /// Contains properties of a camera in a Site Designer Project file.
    /// Some values may be null.
    /// 
    /// The main purpose of this class is to be a data transfer object created by 
    /// <see cref="SiteDesignerProjectParser"/>.
    /// </summary>
    public class SiteDesignerCamera
    {
        private static readonly object Padlock = new object();

        /// <summary>
        /// Name of the camera in Site Designer.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The model that Site Designer used for this camera.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Name of the camera, followed by the model when a model is set.
        /// </summary>
        public string DisplayName =>
            !string.IsNullOrEmpty(Model) ? Name + " - " + Model : Name;

        /// <summary>
        /// Help text strings.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Retention time.
        /// </summary>
        public TimeSpan RetentionTime { get; set; }

        /// <summary>
        /// Width and height parsed from the device; null when either is missing or not an integer.
        /// </summary>
        public NumericImageResolutionDto Resolution { get; set; }

        /// <summary>
        /// Keyed by recording type; a null value means record at all times, otherwise the value is
        /// a schedule id from the project's schedules.
        /// </summary>
        public IDictionary<RecordingType, string> RecordingTypes { get; set; }

        /// <summary>
        /// Null when neither the camera nor the project default holds an integer.
        /// </summary>
        public int? Compression { get; set; }

        public int? FrameRate { get; set; }

        public bool UseAudio { get; set; }


        // Used to notice when nothing should be done
        private static SiteDesignerCamera instance;

        /// <summary>
        /// Shared placeholder returned on every call, so callers can compare by reference to detect
        /// that no Site Designer camera was chosen. It is never replaced once created.
        /// </summary>
        public static SiteDesignerCamera NullCamera
        {
            get
            {
                // The lock keeps two threads from each creating their own instance, which would
                // break the reference comparison.
                lock (Padlock)
                {
                    if (instance == null)
                    {
                        instance = new SiteDesignerCamera()
                        {
                            Name = string.Empty,
                            RetentionTime = TimeSpan.FromDays(0),
                            Model = string.Empty,
                            Description = Client.Properties.Resources.SiteDesignerCamera_No_Site_Designer_camera_will_be_applied,
                            Compression = null,
                            FrameRate = null,
                            UseAudio = false,
                            Resolution = null,
                            RecordingTypes = null
                        };
                    }

                    return instance;
                }
            }
        }
    }
}

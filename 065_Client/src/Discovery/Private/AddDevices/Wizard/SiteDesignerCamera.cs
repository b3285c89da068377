/*
 * Describes a camera template from a site-designer project: name, model, description, retention
 * time, recording types and stream settings applied when cameras are installed. The display
 * strings join their parts only when both are present. NullCamera is a shared instance that means
 * no template is applied.
 */
using System;
using System.Collections.Generic;
using Client.Properties;
using Newtonsoft.Json;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Cameras;

namespace Client.Discovery.Private.AddDevices.Wizard
{
    public class SiteDesignerCamera
    {
        private static readonly object Padlock = new object();
        private static SiteDesignerCamera instance;
        public string Name { get; set; }
        public string Model { get; set; }
        public string DisplayName
        {
            get
            {
                // The separator appears only when Name and Model are both non-empty: Name
                // "Entrance" with Model "Model A" gives "Entrance - Model A", while an empty Name
                // gives just "Model A".
                return Name + (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Model) ? string.Empty : " - ") + Model;
            }
        }
        public string Description { get; set; }
        public string DescriptionToolTip
        {
            get
            {
                // The same rule joins DisplayName and Description, with a line break as the
                // separator.
                return DisplayName + (string.IsNullOrEmpty(DisplayName) || string.IsNullOrEmpty(Description) ? string.Empty : Environment.NewLine) + Description;
            }
        }
        public TimeSpan RetentionTime { get; set; }
        public VideoEncodingDto? VideoEncoding { get; set; }
        public NumericImageResolutionDto Resolution { get; set; }
        public IDictionary<RecordingType, string> RecordingTypes { get; set; }
        public int? Compression { get; set; }
        public int? FrameRate { get; set; }
        public bool UseAudio { get; set; }
        public static SiteDesignerCamera NullCamera
        {
            get
            {
                // The instance is created once, lazily, under a lock, so every caller gets the
                // same instance and reference comparisons against it hold. Its properties are
                // settable, so a change to it is seen by every user.
                lock (Padlock)
                {
                    return instance ?? (instance = new SiteDesignerCamera
                        {
                            Name = string.Empty,
                            RetentionTime = TimeSpan.FromDays(0),
                            Model = string.Empty,
                            Description = Resources.SiteDesignerCamera_No_Site_Designer_camera_will_be_applied,
                            Compression = null,
                            FrameRate = null,
                            UseAudio = false,
                            Resolution = null,
                            VideoEncoding = null,
                            RecordingTypes = null
                        });
                }
            }
        }

        public SiteDesignerCamera()
        {
        }
    }
}

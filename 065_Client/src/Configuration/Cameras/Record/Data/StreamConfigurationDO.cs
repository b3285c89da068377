namespace Client.Configuration.Cameras.Record.Data
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common;
    using Client.Common.Cameras.Data;
    using WindowsClientApi.Streaming.MediaStreaming;
    using WindowsClientApi.Streaming.MediaStreaming.Obsolete;

    /// <summary>
    /// Data object containing stream configuration data
    /// </summary>
    public class StreamConfigurationDO : DbDo, ICloneable
    {
        /// <summary>
        /// Registers the CameraId property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty CameraIdProperty =
           DependencyProperty.Register("CameraId", typeof(int), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the CameraName property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty CameraNameProperty =
            DependencyProperty.Register("CameraName", typeof(string), typeof(StreamConfigurationDO), new PropertyMetadata(null));

        /// <summary>
        /// Registers the IsCameraEnabled property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty IsCameraEnabledProperty =
            DependencyProperty.Register("IsCameraEnabled", typeof(bool), typeof(StreamConfigurationDO), new PropertyMetadata(false));

        /// <summary>
        /// Registers the VideoFormat property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty VideoFormatProperty =
            DependencyProperty.Register("VideoFormat", typeof(VideoFormatDto?), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the TargetFrameRate property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty TargetFrameRateProperty =
            DependencyProperty.Register("TargetFrameRate", typeof(double?), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the VideoResolution property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty VideoResolutionProperty =
           DependencyProperty.Register("VideoResolution", typeof(string), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the VideoCompression property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty VideoCompressionProperty =
            DependencyProperty.Register("VideoCompression", typeof(int?), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the IsDefaultRecordingConfiguration property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty IsDefaultRecordingConfigurationProperty =
            DependencyProperty.Register("IsDefaultRecordingConfiguration", typeof(bool), typeof(StreamConfigurationDO));

        /// <summary>
        /// Registers the QualityLevel property so it can be used in xaml data bindings.
        /// </summary>
        public static readonly DependencyProperty QualityLevelProperty =
            DependencyProperty.Register("QualityLevel", typeof(QualityLevel), typeof(StreamConfigurationDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamConfigurationDO"/> class.
        /// </summary>
        /// <param name="id">The entry id</param>
        /// <param name="version">The entry version</param>
        /// <param name="serverId">The entry server id</param>
        public StreamConfigurationDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StreamConfigurationDO"/> class.
        /// </summary>
        public StreamConfigurationDO()
            : base(null, null, ServerId.Empty)
        {
        }

        /// <summary>
        /// Gets or sets CameraId.
        /// </summary>
        public int CameraId
        {
            get
            {
                return (int)GetValue(CameraIdProperty);
            }

            set
            {
                SetValue(CameraIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets CameraName.
        /// </summary>
        public string CameraName
        {
            get
            {
                return (string)GetValue(CameraNameProperty);
            }

            set
            {
                SetValue(CameraNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera it enabled or not.
        /// </summary>
        public bool IsCameraEnabled
        {
            get
            {
                return (bool)GetValue(IsCameraEnabledProperty);
            }

            set
            {
                SetValue(IsCameraEnabledProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets VideoFormat.
        /// </summary>
        public VideoFormatDto? VideoFormat
        {
            get
            {
                return (VideoFormatDto?)GetValue(VideoFormatProperty);
            }

            set
            {
                SetValue(VideoFormatProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets TargetFrameRate.
        /// </summary>
        public double? TargetFrameRate
        {
            get
            {
                return (double?)GetValue(TargetFrameRateProperty);
            }

            set
            {
                SetValue(TargetFrameRateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the video resolution property
        /// </summary>
        public string VideoResolution
        {
            get
            {
                return (string)GetValue(VideoResolutionProperty);
            }

            set
            {
                SetValue(VideoResolutionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets VideoCompression.
        /// </summary>
        public int? VideoCompression
        {
            get
            {
                return (int?)GetValue(VideoCompressionProperty);
            }

            set
            {
                SetValue(VideoCompressionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether to use the quality level settings as recording
        /// configuration
        /// </summary>
        public bool IsDefaultRecordingConfiguration
        {
            get
            {
                return (bool)GetValue(IsDefaultRecordingConfigurationProperty);
            }

            set
            {
                SetValue(IsDefaultRecordingConfigurationProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the quality level
        /// </summary>
        public QualityLevel QualityLevel
        {
            get
            {
                return (QualityLevel)GetValue(QualityLevelProperty);
            }

            set
            {
                SetValue(QualityLevelProperty, value);
            }
        }

        /// <summary>
        /// Update all the properties of the data object with the values from a new one.
        /// Making sure to not update a few of them.
        /// </summary>
        /// <param name="newSettings">
        /// The new settings object
        /// </param>
        /// <param name="newCamera">
        /// The new camera object
        /// </param>
        public void Update(StreamConfigurationDO newSettings, CameraConfigDO newCamera)
        {
            // Casting the nullable camera Id throws InvalidOperationException if the camera has no
            // Id yet, so Update needs a saved camera.
            CameraId = (int)newCamera.Id;
            // The camera fields come from newCamera, not from newSettings, so a rename or enable
            // change on the camera shows up here.
            CameraName = newCamera.Name;
            IsCameraEnabled = newCamera.IsEnabled;

            // Only the stream settings are copied from newSettings; Id, Version, ServerId and
            // QualityLevel stay as they were, so this object keeps its identity and its
            // quality-level slot.
            TargetFrameRate = newSettings.TargetFrameRate;
            VideoCompression = newSettings.VideoCompression;
            VideoFormat = newSettings.VideoFormat;
            VideoResolution = newSettings.VideoResolution;
            // This flag is copied even though QualityLevel is not, so the default-recording choice
            // follows the incoming settings.
            IsDefaultRecordingConfiguration = newSettings.IsDefaultRecordingConfiguration;
        }

        /// <summary>
        /// Makes a clone of the stream configuration.
        /// </summary>
        /// <returns>
        /// The cloned stream configuration
        /// </returns>
        public object Clone()
        {
            // The clone keeps the same Id, Version and ServerId, so it refers to the same stored
            // entry and is not a new record.
            var clone = new StreamConfigurationDO(Id, Version, ServerId)
            {
                CameraId = CameraId,
                CameraName = CameraName,
                IsCameraEnabled = IsCameraEnabled,
                VideoFormat = VideoFormat,
                TargetFrameRate = TargetFrameRate,
                VideoResolution = VideoResolution,
                VideoCompression = VideoCompression,
                IsDefaultRecordingConfiguration = IsDefaultRecordingConfiguration,
                QualityLevel = QualityLevel,
            };

            // All values here are value types or strings, so the clone shares no mutable state
            // with the source.
            return clone;
        }

        /// <summary>
        /// Finds the configuration based on camera id and preview quality level.
        /// </summary>
        /// <param name="streamConfigurations">All stream configurations</param>
        /// <param name="cameraId">The requested camera</param>
        /// <param name="qualityLevel">The requested quality level</param>
        /// <returns>
        /// The stream configuration
        /// </returns>
        public static StreamConfigurationDO FindConfiguration(ObservableCollection<StreamConfigurationDO> streamConfigurations, int? cameraId, QualityLevel qualityLevel)
        {
            // First throws InvalidOperationException when no entry matches, and a null collection
            // throws too. If several entries share a camera and quality level, the first in
            // collection order wins. A null cameraId never equals an int CameraId, so it always
            // throws.
            return streamConfigurations.First(config => config.QualityLevel == qualityLevel && config.CameraId == cameraId);
        }
    }
}

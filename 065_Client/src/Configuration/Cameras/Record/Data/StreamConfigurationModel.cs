/*
 * Holds one camera's stream settings for a single quality level as a database model with id,
 * version and server id. The properties store their values through the base class's Get and Set.
 * Clone copies every property into a new instance with the same id, version and server id.
 * FindConfiguration picks from a list the entry that matches a camera id and quality level.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using WindowsClientApi.Streaming.MediaStreaming;

using Telvonex.ClientCommunication.Servers;
using Client.Common;


namespace Client.Configuration.Cameras.Record.Data
{
    public class StreamConfigurationModel : Common.DatabaseModel, ICloneable
    {
        public StreamConfigurationModel(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Creates a model with null id and version and ServerId.Empty.
        /// </summary>
        public StreamConfigurationModel() : base(null, null, ServerId.Empty)
        {
        }


        public int CameraId
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public string CameraName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsCameraEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public VideoEncodingDto? VideoEncoding
        {
            get { return Get<VideoEncodingDto?>(); }
            set { Set(value); }
        }

        public double? TargetFrameRate
        {
            get { return Get<double?>(); }
            set { Set(value); }
        }

        public string VideoResolution
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int? VideoCompression
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public ZipStreamStrength ZipStream
        {
            get { return Get<ZipStreamStrength>(); }
            set { Set(value); }
        }

        public QualityLevel QualityLevel
        {
            get { return Get<QualityLevel>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Returns object as ICloneable requires, so callers cast the result back to
        /// StreamConfigurationModel.
        /// </summary>
        public object Clone()
        {
            return new StreamConfigurationModel(this.Id, this.Version, this.ServerId)
            {
                CameraId = this.CameraId,
                CameraName = this.CameraName,
                IsCameraEnabled = this.IsCameraEnabled,
                VideoEncoding = this.VideoEncoding,
                TargetFrameRate = this.TargetFrameRate,
                VideoResolution = this.VideoResolution,
                VideoCompression = this.VideoCompression,
                ZipStream = this.ZipStream,
                QualityLevel = this.QualityLevel
            };
        }

        public static StreamConfigurationModel FindConfiguration(ObservableCollection<StreamConfigurationModel> streamConfigurations, int? cameraId, QualityLevel qualityLevel)
        {
            // Returns the first match when there are several. Throws InvalidOperationException
            // when none matches, which always happens when cameraId is null, because a null int?
            // never equals an int.
            return streamConfigurations.First(config => config.QualityLevel == qualityLevel && config.CameraId == cameraId);
        }
    }
}

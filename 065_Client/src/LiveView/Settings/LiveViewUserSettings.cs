using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Client.Common.RenderWindow;
using Client.Common.Settings;
using Client.Common.Settings.Xml;
using Client.LiveView.Views.Data;
using CA.Core.FeatureToggling;
using WindowsClientApi.Streaming.MediaStreaming;
using Client.Views.Settings;

namespace Client.LiveView.Settings
{
    /// <summary>
    /// User settings saved as XML; each collection is created here so that lookups work even when
    /// the file has none.
    /// </summary>
    [SingleInstance]
    [AcsOnly]
    [XmlRoot("LiveView")]
    public class LiveViewUserSettings : UserSettingsBase, ILiveViewUserSettings
    {
        #region Constructor

        public LiveViewUserSettings()
        {
            FillMode = FillMode.UniformToFill;
            // -1 marks that no layout has been chosen yet.
            LastUsedLayoutItemId = -1;
            StartupLayoutItemId = -1;
            Volume = new XmlDictionary<int?, double>();
            IsMuted = new XmlDictionary<int?, bool>();
            SalvoBarParameters = new XmlDictionary<int, bool>();
            MonitorConfigurations = new List<MonitorConfiguration>();
            ForcedQualities = new List<ForcedQuality>();
        }
        #endregion

        #region Version

        /// <summary>
        /// Version number of the saved format.
        /// </summary>
        public override int Version
        {
            get { return 2; }
        }

        #endregion

        #region Properties

        #region FillMode

        /// <summary>
        /// Stores the fill mode of the image
        /// </summary>
        [XmlElement("FillMode")]
        public FillMode FillMode
        {
            get { return Get<FillMode>(); }
            set { Set(value); }
        }
        #endregion FillMode

        #region EnableSelectionBeforeTriggerPtz

        /// <summary>
        /// Get or sets the EnableSelectionBeforeTriggerPtzMovement flag.
        /// </summary>
        [XmlElement("EnableSelectionBeforeTriggerPtzMovement")]
        public bool EnableSelectionBeforeTriggerPtzMovement
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        #endregion

        #region AsFullScreen

        /// <summary>
        /// Defines if view should be opened as FullScreen
        /// </summary>
        [XmlElement("ShowAsFullScreen")]
        public bool ShowAsFullScreen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        #endregion

        #region LastUsedLayoutItemId

        /// <summary>
        /// Defines the configuration id of the last used configuration
        /// </summary>
        [XmlElement("LastUsedLayoutItemId")]
        public int LastUsedLayoutItemId
        {
            get { return Get<int>(); }
            set { Set(value); }
        }
        #endregion LastUsedLayoutItemId

        #region StartupLayoutItemId

        /// <summary>
        /// Defines the configuration id of the startup configuration
        /// </summary>
        [XmlElement("StartupLayoutItemId")]
        public int StartupLayoutItemId
        {
            get { return Get<int>(); }
            set { Set(value); }
        }
        #endregion StartupLayoutItemId

        #region IsStartupLayoutItemEnabled

        [XmlElement("IsStartupLayoutItemEnabled")]
        public bool IsStartupLayoutItemEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlIgnore]
        public int InitialLayoutItemId => IsStartupLayoutItemEnabled ? StartupLayoutItemId : LastUsedLayoutItemId;

        #endregion IsStartupLayoutItemEnabled

        #region Volume

        /// <summary>
        /// Defines the setting for the volume, for each viewframe. The value is global across all tabs.
        /// Should be int, but XmlSerializer for dictionaries only accepts strings as keys
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
        [XmlElement("Volume")]
        public XmlDictionary<int?, double> Volume
        {
            get { return Get<XmlDictionary<int?, double>>(); }
            set { Set(value); }
        }

        #endregion

        #region IsMuted

        /// <summary>
        /// Defines the setting for mute, for each viewframe. The value is global across all tabs.
        /// Should be int, but XmlSerializer for dictionaries only accepts strings as keys
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
        [XmlElement("Muted")]
        public XmlDictionary<int?, bool> IsMuted
        {
            get { return Get<XmlDictionary<int?, bool>>(); }
            set { Set(value); }
        }

        #endregion
        #region SalvoBarParameters

        /// <summary>
        /// A dictionary holding the information to use in SalvoBarWindow for each saved salvo.
        /// Key = Id of salvoBase
        /// Value = Should Salvo only be triggered once (true/false)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Serializable")]
        [XmlElement("SalvoBarParameters")]
        public XmlDictionary<int, bool> SalvoBarParameters
        {
            get { return Get<XmlDictionary<int, bool>>(); }
            set { Set(value); }
        }
        #endregion

        #region MonitorConfigurations

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
        [XmlArray("Monitors")]
        [XmlArrayItem("Monitor", typeof(MonitorConfiguration))]
        public List<MonitorConfiguration> MonitorConfigurations
        {
            get { return Get<List<MonitorConfiguration>>(); }
            set { Set(value); }
        }
        #endregion

        #region ForcedQualities

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
        [XmlArray("ForcedQualities")]
        [XmlArrayItem("ForcedQuality", typeof(ForcedQuality))]
        public List<ForcedQuality> ForcedQualities
        {
            get { return Get<List<ForcedQuality>>(); }
            set { Set(value); }
        }

        #endregion
        #endregion

        #region Public methods

        /// <summary>
        /// Value 0 means no forced quality: setting 0 removes an override, and a nonzero value adds
        /// or updates one. At most one entry exists per server and frame pair.
        /// </summary>
        public void UpdateForcedQuality(ViewFrame frame, QualityLevel quality)
        {
            if (frame?.Id == null)
            {
                return;
            }

            // frame.ServerId is cast to Guid; a null ServerId throws here.
            var forcedQuality = ForcedQualities.FirstOrDefault(q => q.ServerId == (Guid)frame.ServerId && q.Id == frame.Id);

            // Add a new forced quality
            if (forcedQuality == null && quality != (QualityLevel)0)
            {
                ForcedQualities.Add(new ForcedQuality
                {
                    ServerId = (Guid)frame.ServerId,
                    Id = frame.Id.Value,
                    QualityLevel = quality
                });
            }
            else if (forcedQuality != null && quality == (QualityLevel)0)
            {
                // Remove the quality override
                ForcedQualities.Remove(forcedQuality);
            }
            else if (forcedQuality != null)
            {
                // Update a previously added quality
                forcedQuality.QualityLevel = quality;
            }
        }

        /// <summary>
        /// Returns 0 when the frame has no Id or no override is stored.
        /// </summary>
        public QualityLevel GetForcedQuality(ViewFrame frame)
        {
            if (frame?.Id == null)
            {
                return (QualityLevel) 0;
            }

            var forcedQuality = ForcedQualities.FirstOrDefault(q => q.ServerId == (Guid)frame.ServerId && q.Id == frame.Id);
            return forcedQuality?.QualityLevel ?? (QualityLevel) 0;
        }
        #endregion
    }
}

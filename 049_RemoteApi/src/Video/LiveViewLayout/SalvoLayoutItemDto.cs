/*
 * A layout item in a salvo, carrying a dwell time and a camera preset given by name and by token,
 * on top of the LayoutItemDto base data. Constructors follow the base's four forms: database data,
 * owned frame, referenced frame id and no frame. The longer overloads chain to these and then set
 * PresetToken, and all but the no-frame one also set ForcedQuality. Clone rebuilds the item from
 * its base data, dwell time, layout index and preset name.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// Salvo LayoutItemDto
    /// </summary>
    [DataContract]
    public class SalvoLayoutItemDto : LayoutItemDto
    {
        #region Member Variables
        
        /// <summary>
        /// Stored and returned unchanged. SalvoViewFrameDto has its own separate dwellTime, and no
        /// code here links the two.
        /// </summary>
        [DataMember]
        private int dwellTime;


        [DataMember]
        private string presetName; 
        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="viewFrameId"></param>
        /// <param name="parentId"></param>
        /// <param name="viewIsOwned"></param>
        /// <param name="dwellTime"></param>
        /// <param name="layoutIndex"></param>
        /// <param name="presetName"></param>
        public SalvoLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int dwellTime,
                                  int layoutIndex, string presetName)
            : base(id, version, viewFrameId, parentId, viewIsOwned)
        {
            // Goes through the properties, which only assign the fields, so field and property
            // assignment are equivalent here.
            DwellTime = dwellTime;
            PresetName = presetName;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrame"></param>
        /// <param name="dwellTime"></param>
        /// <param name="layoutIndex"></param>
        /// <param name="presetName"></param>
        public SalvoLayoutItemDto(ViewFrameDto viewFrame, int dwellTime, int layoutIndex, string presetName)
            : base(viewFrame)
        {
            // The base constructor marks the item as owning viewFrame, with Id, Version and
            // ViewFrameId null.
            DwellTime = dwellTime;
            PresetName = presetName;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrameId"></param>
        /// <param name="dwellTime"></param>
        /// <param name="layoutIndex"></param>
        /// <param name="presetName"></param>
        public SalvoLayoutItemDto(int viewFrameId, int dwellTime, int layoutIndex, string presetName)
            : base(viewFrameId)
        {
            // The base constructor stores viewFrameId and sets ViewIsOwned false.
            DwellTime = dwellTime;
            PresetName = presetName;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dwellTime"></param>
        /// <param name="layoutIndex"></param>
        /// <param name="presetName"></param>
        public SalvoLayoutItemDto(int dwellTime, int layoutIndex, string presetName)
        {
            // No base call, so the parameterless base constructor leaves the item without a frame.
            DwellTime = dwellTime;
            PresetName = presetName;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        public SalvoLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int dwellTime,
                                  int layoutIndex, string presetName, string presetToken, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(id, version, viewFrameId, parentId, viewIsOwned, dwellTime, layoutIndex, presetName)
        {
            // Both are set after the eight-argument chain has filled everything else.
            PresetToken = presetToken;
            ForcedQuality = forcedQuality;
        }

        public SalvoLayoutItemDto(ViewFrameDto viewFrame, int dwellTime, int layoutIndex, string presetName, string presetToken, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(viewFrame, dwellTime, layoutIndex, presetName)
        {
            PresetToken = presetToken;
            ForcedQuality = forcedQuality;
        }

        public SalvoLayoutItemDto(int viewFrameId, int dwellTime, int layoutIndex, string presetName, string presetToken, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(viewFrameId, dwellTime, layoutIndex, presetName)
        {
            PresetToken = presetToken;
            ForcedQuality = forcedQuality;
        }

        /// <summary>
        /// ForcedQuality is not a parameter of this overload and keeps the enum's default value.
        /// </summary>
        public SalvoLayoutItemDto(int dwellTime, int layoutIndex, string presetName, string presetToken)
            : this(dwellTime, layoutIndex, presetName)
        {
            PresetToken = presetToken;
        }

        /// <summary>
        /// The token of the preset the camera goes to (beside its name).
        /// </summary>
        [DataMember]
        public string PresetToken { get; set; }

        private SalvoLayoutItemDto()
        {}

        #endregion
        
        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public int DwellTime
        {
            get { return dwellTime; }
            set { dwellTime = value; }
        }


        /// <summary>
        /// Preset name
        /// </summary>
        public string PresetName
        {
            get { return presetName; }
            set { presetName = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Passes Id, Version, ViewFrameId, ParentId, ViewIsOwned, DwellTime, LayoutIndex and
            // PresetName to the eight-argument constructor; the clone equals the original under
            // Equals when both have an Id.
            return new SalvoLayoutItemDto(Id, Version, ViewFrameId, ParentId, ViewIsOwned, DwellTime, LayoutIndex, PresetName);
        }        
        #endregion
    }
}

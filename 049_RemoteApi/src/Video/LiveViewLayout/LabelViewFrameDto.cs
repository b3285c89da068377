using System.Runtime.Serialization;



namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// A Data Transfer Object containing general information about a LabelViewFrame, which is a frame containing text.
    /// </summary>
    [DataContract]
    public class LabelViewFrameDto : SingleViewFrameDto
    {
        /// <summary>
        /// Label frames always grant both view and edit access at construction, whatever the base
        /// class would set.
        /// </summary>
        public LabelViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {
            HasAccess = true;
            HasEditAccess = true;
        }

        /// <summary>
        /// Same access defaults as the versioned constructor, for a frame that has no id or version
        /// yet.
        /// </summary>
        public LabelViewFrameDto(string name) : base(name)
        {
            HasAccess = true;
            HasEditAccess = true;
        }

        /// <summary>
        /// Left for the serializer only. Instances made here keep the default access flags because
        /// the constructor body above is not run.
        /// </summary>
        private LabelViewFrameDto() { }
    }
}

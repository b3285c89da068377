using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    ///     DTO which represents the metadata of the map image: the name of the thumbnail file and the id of the corresponding
    ///     data content
    /// </summary>
    [DataContract]
    public class MapImageConfigurationDto : Dto
    {
        #region Constructors

        public MapImageConfigurationDto(Guid serverId, Guid dataContentId, string fileName)
            : base(serverId)
        {
            DataContentId = dataContentId;
            FileName = fileName;
        }

        /// <summary>
        /// 
        /// </summary>
        private MapImageConfigurationDto()
        {}

        #endregion

        #region Properties

        [DataMember]
        public Guid DataContentId { get; set; }


        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// The local file of a new map image before it is uploaded (client side only).
        /// </summary>
        public string FilePath { get; set; }

        #endregion
    }
}

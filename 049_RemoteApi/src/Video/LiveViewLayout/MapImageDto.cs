/*
 * Database record of a map image: a file name and a checksum byte array, with id and version
 * passed to DBDto. The checksum sits in a serialized private field reached only through
 * SetChecksum and GetChecksum. These store and return the array reference itself, so later changes
 * to that array show through.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class MapImageDto : DBDto
    {
        #region Properties

        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        private byte[] checksum;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="value"></param>
        public void SetChecksum(byte[] value)
        {
            checksum = value;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public byte[] GetChecksum()
        {
            return checksum;
        }

        #endregion

        #region Constructors

        public MapImageDto(int? id, int? version) : base(id, version)
        {}

        private MapImageDto()
        { }

        #endregion

    }
}

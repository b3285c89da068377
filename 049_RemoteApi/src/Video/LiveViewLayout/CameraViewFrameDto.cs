/*
 * A view frame for one camera, named by CameraId on the server CameraServerId, with a HasNoAccess
 * flag. Its constructors only forward id, version and name to SingleViewFrameDto, so the three
 * camera members are set afterwards.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    [DataContract]
    public class CameraViewFrameDto : SingleViewFrameDto
    {
        public CameraViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {
        }

        public CameraViewFrameDto(string name) : base(name)
        {
        }

        private CameraViewFrameDto()
        {
        }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public Guid CameraServerId { get; set; }

        [DataMember]
        public bool HasNoAccess { get; set; }
    }
}

/*
 * A container view frame for hotspots that adds no members. Its constructors only forward id,
 * version and name to ContainerViewFrameDto.
 */
namespace WindowsClientApi.Video.LiveViewLayout
{
    using System.Runtime.Serialization;

    [DataContract]
    public class HotspotViewFrameDto : ContainerViewFrameDto
    {
        public HotspotViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {
        }

        public HotspotViewFrameDto(string name) : base(name)
        {
        }

        private HotspotViewFrameDto()
        {
        }
    }
}

using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.Views.ViewFrame
{
    [DataContract]
    public class LabelViewFrameDto : ViewFrameDto
    {
        public LabelViewFrameDto(Guid serverId, int? id, int? version, string name)
            : base(serverId, id, version, name)
        {
        }
    }
}

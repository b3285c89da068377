using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1.Models
{
    public class RegisterGroupResponseV1
    {
        public ReplyStatusV1 ReplyStatus { get; set; }
    }
}

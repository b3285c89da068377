using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.GetTrigger.V1.Models
{
    public class GetTriggerResponseV1
    {
        public ReplyStatusV1 ReplyStatus { get; set; }

        public TriggerV1 Trigger { get; set; }
    }
}

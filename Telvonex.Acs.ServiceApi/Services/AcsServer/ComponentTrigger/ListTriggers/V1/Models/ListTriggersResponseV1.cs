using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListTriggers.V1.Models
{
    public class ListTriggersResponseV1
    {
        public ReplyStatusV1 ReplyStatus { get; set; }

        public IReadOnlyList<TriggerV1> Triggers { get; set; } = new List<TriggerV1>();
    }
}

using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListInstances.V1.Models
{
    public class ListInstancesResponseV1
    {
        public ReplyStatusV1 ReplyStatus { get; set; }

        public IReadOnlyList<TriggerInstanceV1> Instances { get; set; } = new List<TriggerInstanceV1>();
    }
}

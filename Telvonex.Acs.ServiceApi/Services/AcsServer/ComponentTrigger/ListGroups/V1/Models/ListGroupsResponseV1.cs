using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.Common.Models.ReplyStatus.V1;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.ListGroups.V1.Models
{
    public class ListGroupsResponseV1
    {
        public ReplyStatusV1 ReplyStatus { get; set; }

        public IReadOnlyList<TriggerGroupV1> Groups { get; set; } = new List<TriggerGroupV1>();
    }
}

using System.Collections.Generic;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models
{
    public class FireInstancesCommandV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string TriggerId { get; set; }

        public List<int> InstanceIds { get; set; } = new List<int>();

        public FireInstancesCommandActivityV1 Activity { get; set; }
    }
}

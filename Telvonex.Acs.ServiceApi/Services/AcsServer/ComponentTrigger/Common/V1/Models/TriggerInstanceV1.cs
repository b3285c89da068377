using System.Collections.Generic;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models
{
    public class TriggerInstanceV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string TriggerId { get; set; }

        public int InstanceId { get; set; }

        public bool Enabled { get; set; }

        public IReadOnlyDictionary<string, string> ParameterValues { get; set; } = new Dictionary<string, string>();
    }
}

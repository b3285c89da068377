using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterTrigger.V1.Models
{
    public class RegisterTriggerRequestV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string TriggerId { get; set; }

        public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

        public IReadOnlyList<TriggerParameterV1> Parameters { get; set; } = new List<TriggerParameterV1>();
    }
}

using System.Collections.Generic;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.RegisterGroup.V1.Models
{
    public class RegisterGroupRequestV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string HelpTopicId { get; set; }

        public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

        public IReadOnlyDictionary<string, string> Descriptions { get; set; } = new Dictionary<string, string>();
    }
}

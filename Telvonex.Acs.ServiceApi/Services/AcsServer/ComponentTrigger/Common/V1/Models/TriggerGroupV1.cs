using System.Collections.Generic;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models
{
    public class TriggerGroupV1
    {
        public string ComponentId { get; set; }

        public string GroupId { get; set; }

        public string HelpTopicId { get; set; }

        public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

        public IReadOnlyDictionary<string, string> Descriptions { get; set; } = new Dictionary<string, string>();
    }
}

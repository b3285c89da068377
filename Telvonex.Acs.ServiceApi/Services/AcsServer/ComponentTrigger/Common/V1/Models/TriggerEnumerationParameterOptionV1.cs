using System.Collections.Generic;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models
{
    public class TriggerEnumerationParameterOptionV1
    {
        public string OptionId { get; set; }

        public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

        public int Order { get; set; }
    }
}

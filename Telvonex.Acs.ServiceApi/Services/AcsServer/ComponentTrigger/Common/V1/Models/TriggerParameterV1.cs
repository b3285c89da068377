using System.Collections.Generic;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models
{
    public class TriggerParameterV1
    {
        public string ParameterId { get; set; }

        public IReadOnlyDictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

        public TriggerParameterTypeV1 Type { get; set; }

        public int Order { get; set; }

        public int? MinRange { get; set; }

        public int? MaxRange { get; set; }

        public int? DefaultValue { get; set; }

        public IReadOnlyList<TriggerEnumerationParameterOptionV1> Options { get; set; } = new List<TriggerEnumerationParameterOptionV1>();

        public string DefaultOptionId { get; set; }
    }
}

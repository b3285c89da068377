using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.InstanceChanged.V1.Models
{
    public class InstanceChangedEventV1
    {
        public TriggerInstanceV1 Instance { get; set; }
    }
}

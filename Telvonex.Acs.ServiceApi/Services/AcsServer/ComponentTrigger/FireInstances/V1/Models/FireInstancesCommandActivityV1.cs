namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models
{
    public enum FireInstancesCommandActivityV1
    {
        Activate,
        Deactivate,
        Pulse,
    }
}

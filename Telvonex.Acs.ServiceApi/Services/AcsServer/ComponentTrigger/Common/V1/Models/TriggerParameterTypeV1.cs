namespace Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models
{
    public enum TriggerParameterTypeV1
    {
        Integer,
        Enumeration,
    }
}

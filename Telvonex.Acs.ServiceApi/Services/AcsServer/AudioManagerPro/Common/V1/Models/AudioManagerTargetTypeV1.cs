namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models
{
    public enum AudioManagerTargetTypeV1
    {
        Device,
        Zone,
    }
}

namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models
{
    public enum AudioManagerTargetReplyStatusCodeV1
    {
        Ok,
        NotFound,
        InvalidRequest,
        InternalError,
    }
}

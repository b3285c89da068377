namespace Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models
{
    public class AudioManagerTargetsRangeV1
    {
        public int StartIndex { get; set; }

        public int NumberOfElements { get; set; }
    }
}

/*
 * Holds a VMS id wrapper and the result of adding a system. The result keeps the VMS id as a plain
 * string, with the URI and a success flag.
 */
namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.Dtos
{
    public class VmsIdDto
    {
        public VmsIdDto(string vmsId) { VmsId = vmsId; }
        public string VmsId { get; }
    }

    public class SystemAddedResultDto
    {
        public SystemAddedResultDto(string vmsUri, string vmsId, bool systemAddedSuccefully)
        {
            VmsUri = vmsUri;
            VmsId = vmsId;
            SystemAddedSuccefully = systemAddedSuccefully;
        }

        public string VmsUri { get; }
        public string VmsId { get; }
        public bool SystemAddedSuccefully { get; }
    }
}

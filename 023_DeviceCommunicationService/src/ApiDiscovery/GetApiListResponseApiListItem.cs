/*
 * Immutable entry for one API, copied from the JSON item. Each value may be null, because the JSON
 * properties are nullable and the service passes them through unchanged.
 */
namespace DeviceCommunication.Service.ApiDiscovery
{
    public class GetApiListResponseApiListItem
    {
        public GetApiListResponseApiListItem(string id, string version, string status, string docLink, string name)
        {
            Id = id;
            Version = version;
            Status = status;
            DocLink = docLink;
            Name = name;
        }

        public string Id { get; }
        public string Version { get; }
        public string Status { get; }
        public string DocLink { get; }
        public string Name { get; }
    }
}

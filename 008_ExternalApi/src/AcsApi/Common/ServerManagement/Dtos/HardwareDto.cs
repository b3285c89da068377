namespace ExternalApi.AcsApi.Common.ServerManagement.Dtos
{
    /// <summary>
    /// The server's hardware, as part of <see cref="SystemDto"/>.
    /// </summary>
    public class HardwareDto
    {
        public HardwareDto(string modelName, string vendor)
        {
            ModelName = modelName;
            Vendor = vendor;
        }

        public string ModelName { get; }

        public string Vendor { get; }
    }
}

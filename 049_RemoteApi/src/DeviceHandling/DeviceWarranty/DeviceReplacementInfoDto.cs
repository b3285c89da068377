namespace WindowsClientApi.DeviceHandling.DeviceWarranty
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A model that replaces a discontinued one, and where to buy it.
    /// </summary>
    [DataContract]
    public class DeviceReplacementInfoDto
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string LinkToBuy { get; set; }
    }
}

using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SiteDesigner
{
    /// <summary>
    /// An item (a camera or device of the project) placed on a Site Designer map, with its HTML colour and location.
    /// </summary>
    [DataContract]
    public class SiteDesignerMapItemDto
    {
        public SiteDesignerMapItemDto(string itemId, string color, double latitude, double longitude)
        {
            ItemId = itemId;
            Color = color;
            Latitude = latitude;
            Longitude = longitude;
        }

        [DataMember]
        public string ItemId { get; private set; }

        [DataMember]
        public string Color { get; private set; }

        [DataMember]
        public double Latitude { get; private set; }

        [DataMember]
        public double Longitude { get; private set; }
    }
}

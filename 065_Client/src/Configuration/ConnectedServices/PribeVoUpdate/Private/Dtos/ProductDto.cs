using System.Xml.Serialization;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Dtos
{
    // ReSharper disable once ClassNeverInstantiated.Global

    public class ProductDto
    {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [XmlArrayItem("Version", IsNullable = false)]
        public VersionDto[] Versions { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [XmlAttribute()]
        public string Name { get; set; }
    }
}

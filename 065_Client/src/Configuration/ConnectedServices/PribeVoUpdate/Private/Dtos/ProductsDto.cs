using System.Xml.Serialization;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Dtos
{
    /// <summary>
    /// The root element must be named Products; each repeated Product element becomes one array
    /// entry.
    /// </summary>
    [XmlRoot("Products", IsNullable = false)]
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ProductsDto
    {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [XmlElement("Product", IsNullable = false)]
        public ProductDto[] Products { get; set; }
    }
}

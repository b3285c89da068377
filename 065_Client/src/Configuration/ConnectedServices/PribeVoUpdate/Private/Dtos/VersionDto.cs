using System.Xml.Serialization;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Dtos
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class VersionDto
    {
        /// <summary>
        /// Must be parseable by System.Version, such as "5.2.0"; it is compared against the
        /// installed file version.
        /// </summary>
        [XmlAttribute()]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Number { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [XmlAttribute()]
        public string Installer { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [XmlAttribute()]
        public string ReleaseNotes { get; set; }
    }
}

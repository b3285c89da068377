namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Simple model for the zipStrength json result
    /// </summary>
    [DataContract]
    public class SiteDesignerZipStrengthSettings
    {
        /// <summary>
        /// The member name must match the "zipStrength" key in the result, whatever the property is
        /// called.
        /// </summary>
        [DataMember(Name = "zipStrength")]
        public string ZipStrength { get; set; }

        [DataMember(Name = "profile")]
        public string Profile { get; set; }
    }
}

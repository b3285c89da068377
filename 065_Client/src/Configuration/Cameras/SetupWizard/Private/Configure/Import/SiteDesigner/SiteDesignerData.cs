namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The site designer data.
    /// </summary>
    [DataContract]
    public class SiteDesignerData
    {
        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        [DataMember(Name = "data")]
        public SiteDesignerDataProject Project { get; set; }
    }
}

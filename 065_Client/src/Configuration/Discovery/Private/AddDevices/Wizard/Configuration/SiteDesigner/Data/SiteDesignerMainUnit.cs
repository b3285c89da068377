using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// A main unit; its sensor units are imported as cameras with their own model names.
    /// </summary>
    public class SiteDesignerMainUnit : SiteDesignerGeneralDevice
    {
        public IEnumerable<SiteDesignerGeneralCamera> FCameras { get; set; }
    }
}

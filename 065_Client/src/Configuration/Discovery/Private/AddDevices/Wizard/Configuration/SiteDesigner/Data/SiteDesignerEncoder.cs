using System.Collections.Generic;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// A video encoder; its analog cameras are imported with the encoder's model name.
    /// </summary>
    public class SiteDesignerEncoder : SiteDesignerGeneralDevice
    {
        public IEnumerable<SiteDesignerGeneralCamera> AnalogCameras { get; set; }
    }
}

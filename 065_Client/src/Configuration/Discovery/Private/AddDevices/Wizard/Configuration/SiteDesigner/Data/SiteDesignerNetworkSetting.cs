namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    /// <summary>
    /// Network settings of a device; only the first one is read.
    /// </summary>
    public class SiteDesignerNetworkSetting
    {
        public bool? UseDhcp { get; set; }

        public SiteDesignerIPv4 IPv4 { get; set; }
    }
}

using System;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Thrown by SiteDesignerProjectParser when the project's model version can't be used.
    /// IsSiteDesignerVersionOld: true = the project is older (export it again), false = the client is older
    /// (update the client), null = the version is missing or unreadable (treated as a corrupt project).
    /// </summary>
    public class VersionException : Exception
    {
        public VersionException(bool? isSiteDesignerVersionOld = null)
        {
            IsSiteDesignerVersionOld = isSiteDesignerVersionOld;
        }

        public bool? IsSiteDesignerVersionOld { get; private set; }
    }
}

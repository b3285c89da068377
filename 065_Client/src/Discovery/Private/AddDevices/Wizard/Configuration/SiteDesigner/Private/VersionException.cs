/*
 * Exception thrown by the Site Designer version check. Its nullable flag is true for an older
 * project, false for a newer one, and null when the version is missing or unreadable.
 */
using System;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private
{
    public class VersionException : Exception
    {
        public VersionException(bool? isSiteDesignerVersionOld)
        {
            IsSiteDesignerVersionOld = isSiteDesignerVersionOld;
        }

        public bool? IsSiteDesignerVersionOld { get; private set; }
    }
}

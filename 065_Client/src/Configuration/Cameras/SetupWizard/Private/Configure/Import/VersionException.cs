/*
 * An exception that carries IsSiteDesignerVersionOld, a flag that can be true, false or null.
 */
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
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

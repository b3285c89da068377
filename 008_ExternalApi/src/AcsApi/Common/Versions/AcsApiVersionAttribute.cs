/*
 * Assembly-level attribute that carries the AcsApi version as a raw string, which
 * AcsApiVersionService reads. AttributeUsage limits it to assemblies.
 */
using System;

namespace ExternalApi.AcsApi.Common.Versions
{
    /// <summary>
    /// Defines the version of the AcsApi assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AcsApiVersionAttribute : Attribute
    {
        private readonly string version;

        public AcsApiVersionAttribute(string version)
        {
            // Stored unparsed, so a malformed version string only surfaces when GetVersion tries
            // to parse it.
            this.version = version;
        }

        public string Version
        {
            get { return this.version; }
        }
    }
}

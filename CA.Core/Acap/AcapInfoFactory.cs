using System;
using System.Collections.Generic;

namespace CA.Core.Acap
{
    /// <summary>
    /// The catalogue of camera applications the client can install by type: name, application id,
    /// minimum embedded development version and the builds per architecture.
    /// The product table itself is not in this tree, so the catalogue is empty: every type is
    /// named by its enum name, has no id, no minimum version and no build to download (the
    /// installation then logs that no file was found). Local files and other applications
    /// supply their own name and id and do not use it.
    /// </summary>
    public static class AcapInfoFactory
    {
        private static readonly IDictionary<AcapType, Entry> Catalogue = new Dictionary<AcapType, Entry>();

        public static string GetAcapName(AcapType acapType)
        {
            return Catalogue.TryGetValue(acapType, out var entry) ? entry.Name : acapType.ToString();
        }

        public static string GetAcapId(AcapType acapType)
        {
            return Catalogue.TryGetValue(acapType, out var entry) ? entry.Id : null;
        }

        public static Version GetMinimumEmbeddedDevelopmentVersion(AcapType acapType)
        {
            return Catalogue.TryGetValue(acapType, out var entry) ? entry.MinimumEmbeddedDevelopmentVersion : null;
        }

        /// <summary>
        /// True when one build, recorded under <see cref="AcapArchitecture.None"/>, runs on every device.
        /// </summary>
        public static bool IsAnyArchitecture(AcapType acapType)
        {
            return Catalogue.TryGetValue(acapType, out var entry) && entry.AnyArchitecture;
        }

        public static IReadOnlyList<AcapFileInfo> GetAcapFileInfo(AcapType acapType)
        {
            return Catalogue.TryGetValue(acapType, out var entry) ? entry.Files : Array.Empty<AcapFileInfo>();
        }

        private sealed class Entry
        {
            public string Name { get; set; }

            public string Id { get; set; }

            public Version MinimumEmbeddedDevelopmentVersion { get; set; }

            public bool AnyArchitecture { get; set; }

            public IReadOnlyList<AcapFileInfo> Files { get; set; }
        }
    }
}

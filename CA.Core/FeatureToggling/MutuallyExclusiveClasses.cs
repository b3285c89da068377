using System;
using System.Linq;
using Telvonex.DependencyInjection;

namespace CA.Core.FeatureToggling
{
    /// <summary>
    /// Keeps the other mode's classes out of a client's container: the [OnlyLegacyMode] ones in system server mode,
    /// the [OnlySystemServerMode] ones otherwise. The mode is read as the clients' IDevelopmentFeatures read it
    /// (AcsDevelopmentFeatures, AcmDevelopmentFeatures): the IsSystemServer switch or a SystemServer argument.
    /// </summary>
    public static class MutuallyExclusiveClasses
    {
        public static void Exclude(ContainerBuilder builder)
        {
            var args = Environment.GetCommandLineArgs();
            var otherMode = DevelopmentFeatures.IsSystemServer || args.Contains("SystemServer") || args.Contains("--SystemServer")
                ? typeof(OnlyLegacyModeAttribute)
                : typeof(OnlySystemServerModeAttribute);
            builder.AddIsExcluded(type => type.IsDefined(otherMode, false));
        }
    }
}

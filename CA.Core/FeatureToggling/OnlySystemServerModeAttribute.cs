using System;

namespace CA.Core.FeatureToggling
{
    /// <summary>
    /// Marks a type that is used only when the client runs in system server mode
    /// (IDevelopmentFeatures.SystemServer).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class OnlySystemServerModeAttribute : Attribute
    {
    }
}

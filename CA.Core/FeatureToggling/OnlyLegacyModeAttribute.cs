using System;

namespace CA.Core.FeatureToggling
{
    /// <summary>
    /// Marks a type that is used only when the client does not run in system server mode (the legacy mode; the
    /// counterpart of OnlySystemServerModeAttribute).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class OnlyLegacyModeAttribute : Attribute
    {
    }
}

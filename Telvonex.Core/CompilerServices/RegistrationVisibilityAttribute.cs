using System;

namespace Telvonex.Core.CompilerServices
{
    /// <summary>States who a type is visible to by name (see <see cref="RegistrationVisibility"/>).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum, Inherited = false)]
    public sealed class RegistrationVisibilityAttribute : Attribute
    {
        public RegistrationVisibilityAttribute(RegistrationVisibility visibility)
        {
            Visibility = visibility;
        }

        public RegistrationVisibility Visibility { get; }
    }
}

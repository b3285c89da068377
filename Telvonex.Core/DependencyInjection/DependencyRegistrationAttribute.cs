using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>Marks a class the container registers (under the interfaces it implements).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DependencyRegistrationAttribute : Attribute
    {
    }
}

using System;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Marks a view-model property; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TelvonexPropertyAttribute : Attribute
    {
    }
}

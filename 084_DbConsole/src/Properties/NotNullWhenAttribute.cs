// Settles which NotNullWhenAttribute src/CA/Core/Telemetering/Private/InstrumentationKeyService.cs
// means: CA.Core carries an internal copy for netstandard2.0, which its InternalsVisibleTo("DbConsole")
// makes visible here beside the framework's one (CS0433); a type in source wins over both.
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }
}

namespace Telvonex.Core.CompilerServices
{
    /// <summary>Who a type is visible to by name: the assembly only, or also others (XAML, reflection).</summary>
    public enum RegistrationVisibility
    {
        Internal,
        Public
    }
}

#if NETFRAMEWORK
namespace DatabaseMaintenance
{
    using System;

    /// <summary>
    /// net48 build only: the generic Enum.GetValues of .NET 5+, which Private/Maintenance.cs calls.
    /// </summary>
    internal static class EnumGetValuesExtension
    {
        extension(Enum)
        {
            public static TEnum[] GetValues<TEnum>() where TEnum : struct, Enum => (TEnum[])Enum.GetValues(typeof(TEnum));
        }
    }
}
#endif

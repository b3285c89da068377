#if NETFRAMEWORK
namespace Client
{
    using System;

    /// <summary>
    /// net48 build only: the generic Enum.GetValues of .NET 5+, which the newer files of the client call. In namespace
    /// Client, so every file of the client sees it.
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

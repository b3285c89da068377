namespace Telvonex.Core
{
    /// <summary>
    /// Null constants usable as parameter defaults (<c>using static Telvonex.Core.NULL;</c>).
    /// </summary>
    public static class NULL
    {
        public static class And
        {
            /// <summary>
            /// "Not given": the default of a <see cref="With{T}"/> parameter (reads as default(With/// "Not given": the default of a <see cref="With{T}"/> parameter.lt;T/// "Not given": the default of a <see cref="With{T}"/> parameter.gt;)).
            /// </summary>
            public const dynamic _ = null;
        }
    }
}

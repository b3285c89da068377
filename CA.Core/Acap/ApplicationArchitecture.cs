namespace CA.Core.Acap
{
    /// <summary>
    /// The processor architecture named in a camera application package.
    /// </summary>
    public enum ApplicationArchitecture
    {
        Noarch,
        Cris,
        Mipsel,
        Armv7Sf,
        Armv7Hf,
        Aarch64,
    }
}

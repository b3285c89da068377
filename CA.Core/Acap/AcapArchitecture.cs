namespace CA.Core.Acap
{
    /// <summary>
    /// The processor architecture a camera application file is built for.
    /// </summary>
    public enum AcapArchitecture
    {
        None,
        Armv7l,
        Armv7hf,
        Aarch64,
        Mips,
        Armv6,
        Others,
    }
}

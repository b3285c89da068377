namespace Telvonex.RemoteAccess.Signing
{
    /// <summary>
    /// The hash a proxy request carries, so the relay can check it.
    /// </summary>
    public interface IHashCalculator
    {
        string ComputeHash(string value);
    }
}

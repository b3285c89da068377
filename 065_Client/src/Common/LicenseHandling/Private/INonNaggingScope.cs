namespace Client.Common.LicenseHandling.Private
{
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="NonNaggingScope"/>.
    /// </summary>
    internal interface INonNaggingScope : System.IDisposable
    {
        void Dispose();
    }
}

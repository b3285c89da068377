namespace CA.Core.Qr
{
    using System.Windows.Media;

    /// <summary>
    /// Draws text (an address) as a QR code image. Part of CA.Core's namespace kept in the client: it returns a WPF
    /// image, which the netstandard CA.Core assembly can't.
    /// </summary>
    public interface IQrCodeImageFactory
    {
        ImageSource Generate(string text);
    }
}

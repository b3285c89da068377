namespace CA.Core.Qr
{
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using QRCoder;

    /// <summary>
    /// QR code (error correction level M) as a PNG, 10 pixels a module, decoded to a frozen bitmap.
    /// </summary>
    internal class QrCodeImageFactory : IQrCodeImageFactory
    {
        private const int PixelsPerModule = 10;

        public ImageSource Generate(string text)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            {
                var png = new PngByteQRCode(data).GetGraphic(PixelsPerModule);
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(png);
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}

namespace Telvonex.ImageEnhancer.Data
{
    // ReSharper disable once InconsistentNaming
    internal struct RawSourceData
    {
        public byte[] PixelData { get; set; }

        public int PixelCount { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}

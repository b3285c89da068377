namespace Telvonex.ImageEnhancer.Data
{
    // ReSharper disable once InconsistentNaming
    internal struct RawHistogramData
    {
        public int[] BlueHistogram { get; set; }

        public int[] GreenHistogram { get; set; }

        public int[] RedHistogram { get; set; }
    }
}

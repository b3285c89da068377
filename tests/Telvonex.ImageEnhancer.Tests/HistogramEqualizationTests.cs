using Telvonex.ImageEnhancer.Algorithms;
using Telvonex.ImageEnhancer.Data;
using Xunit;

namespace Telvonex.ImageEnhancer.Tests
{
    // The effect itself is WPF and does not run here; these follow its CPU side: histogram, cumulative
    // table, lookup values and the snapshot transform.
    public class HistogramEqualizationTests
    {
        private static RawSourceData Image(params byte[] grey)
        {
            var pixels = new byte[grey.Length * 4];
            for (var i = 0; i < grey.Length; i++)
            {
                pixels[i * 4] = grey[i];
                pixels[i * 4 + 1] = grey[i];
                pixels[i * 4 + 2] = grey[i];
                pixels[i * 4 + 3] = 200;
            }

            return new RawSourceData { PixelData = pixels, PixelCount = grey.Length, Width = grey.Length, Height = 1 };
        }

        [Fact]
        public void Snapshot_AtFullLevel_SpreadsValuesOverTheWholeRange_AlphaKept()
        {
            var data = Image(100, 110, 110, 120);
            var equalization = HistogramEqualization.CreateEqualization(HistogramEqualization.CreateHistogram(data));

            HistogramEqualization.TransformRawData(data, equalization, 1.0);

            Assert.Equal(new byte[] { 0, 0, 0, 200, 170, 170, 170, 200, 170, 170, 170, 200, 255, 255, 255, 200 }, data.PixelData);
        }

        [Fact]
        public void Equalization_IsCumulativeFromTheLowestValueThatOccurs()
        {
            var equalization = HistogramEqualization.CreateEqualization(HistogramEqualization.CreateHistogram(Image(7, 7, 9)));

            Assert.Equal(7, equalization.MinimumBlue);
            Assert.Equal(0, equalization.RedEqualization[6]);
            Assert.Equal(2, equalization.RedEqualization[8]);
            Assert.Equal(3, equalization.GreenEqualization[255]);
        }

        [Fact]
        public void LookupValue_AndLevelBlend()
        {
            var cdf = new int[256];
            cdf[10] = 100;
            cdf[50] = 600;

            Assert.Equal(128, HistogramEqualization.TransformValue(50, cdf, 10, 1100));
            Assert.Equal(89, HistogramEqualization.TransformValue(50, cdf, 10, 1100, 0.5));
            Assert.Equal(50, HistogramEqualization.TransformValue(50, cdf, 10, 1100, 0.0));
        }

        [Fact]
        public void FrameOfOneGrey_KeepsItsValues()
        {
            var data = Image(60, 60, 60);
            var equalization = HistogramEqualization.CreateEqualization(HistogramEqualization.CreateHistogram(data));

            HistogramEqualization.TransformRawData(data, equalization, 0.5);

            Assert.Equal(new byte[] { 60, 60, 60, 200, 60, 60, 60, 200, 60, 60, 60, 200 }, data.PixelData);
            Assert.Equal(60, HistogramEqualization.TransformValue(60, equalization.RedEqualization, equalization.MinimumRed, 3));
        }
    }
}

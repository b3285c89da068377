using System.Drawing;
using Xunit;

namespace Telvonex.UI.PIAIcons.Tests
{
    public class IconFinderTests
    {
        private const string Prefix = "Telvonex.UI.PIAIcons.Icons.";

        [Fact]
        public void TryGetIcon_LoadsTheBestMatchingPicture()
        {
            Image icon;

            Assert.True(new IconFinder().TryGetIcon("TELVONEX M3045-V Dome Camera", out icon));

            using (icon)
            using (var bitmap = new Bitmap(icon))
            {
                Assert.Equal(Color.FromArgb(255, 0, 255, 0), bitmap.GetPixel(0, 0));
            }
        }

        [Theory]
        [InlineData("TELVONEX M3045", "TELVONEX M3045.png")]
        [InlineData("telvonex m3045-v", "TELVONEX M3045-V.png")]
        [InlineData("TELVONEX M3045-W (rev 2)", "TELVONEX M3045.png")]
        [InlineData("TELVONEX M3045-V-LE", "TELVONEX M3045-V.png")]
        [InlineData("TELVONEX P1375", "TELVONEX P1375-E.png")]
        [InlineData("TELVONEX P1375-E-50HZ", "TELVONEX P1375-E.png")]
        public void Scoring_PrefersExactModelAndVariant(string model, string expected)
        {
            string resourceName;

            Assert.True(new IconFinder().TryGetIconResourceName(model, out resourceName));
            Assert.Equal(Prefix + expected, resourceName);
        }

        [Theory]
        [InlineData("Camera M3045")]
        [InlineData("TELVONEXM3045")]
        [InlineData("TELVONEX ")]
        [InlineData("TELVONEX Q1785")]
        [InlineData("TELVONEX P1375-F")]
        [InlineData(null)]
        public void NoPrefix_NoIdentifier_OrNoMatch_FindsNothing(string model)
        {
            Image icon;

            Assert.False(new IconFinder().TryGetIcon(model, out icon));
            Assert.Null(icon);
        }
    }
}

using System;
using System.Windows;
using Telvonex.Dewarp;
using Telvonex.Dewarp.Private;
using Xunit;

namespace Telvonex.Dewarp.Tests
{
    public class DewarpTests
    {
        [Theory]
        [InlineData(TiltOrientation.Wall, 960, 540, 0, 0)]
        [InlineData(TiltOrientation.Wall, 420, 540, -90, 0)]
        [InlineData(TiltOrientation.Wall, 960, 0, 0, 90)]
        [InlineData(TiltOrientation.Ceiling, 960, 270, 0, -49.5)]
        [InlineData(TiltOrientation.Desk, 960, 270, 0, 49.5)]
        [InlineData(TiltOrientation.Ceiling, 960, 0, 0, 0)]
        public void OverviewClick_GivesPanAndTilt_ForTheMounting(TiltOrientation orientation, double x, double y, double pan, double tilt)
        {
            var panTilt = DewarpPtzCalculator.CalculatePanTiltFromOverviewCoordinates(new Point(x, y), 1920, 1080, orientation);

            Assert.Equal(pan, panTilt.Pan, 6);
            Assert.Equal(tilt, panTilt.Tilt, 6);
        }
    }
}

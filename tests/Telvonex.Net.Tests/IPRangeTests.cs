using System;
using System.Linq;
using System.Net;
using Xunit;

namespace Telvonex.Net.Tests
{
    /// <summary>The address ranges an IP-range search walks.</summary>
    public class IPRangeTests
    {
        [Fact]
        public void AShortLastPartCompletesTheFirstAddress()
        {
            var range = IPRange.Parse("192.168.0.10-12");

            Assert.Equal(new[] { "192.168.0.10", "192.168.0.11", "192.168.0.12" }, range.Select(a => a.ToString()).ToArray());
        }

        [Fact]
        public void ASubnetCoversItsWholeBlock()
        {
            var range = IPRange.Parse("10.1.2.77/30");

            Assert.Equal(IPAddress.Parse("10.1.2.76"), range.First);
            Assert.Equal(IPAddress.Parse("10.1.2.79"), range.Last);
            Assert.Equal(4, range.Length);
            Assert.True(range.IsIPInRange(IPAddress.Parse("10.1.2.79")));
            Assert.False(range.IsIPInRange(IPAddress.Parse("10.1.2.80")));
        }

        [Theory]
        [InlineData("10.0.0.5-10.0.0.1")]
        [InlineData("10.0.0.0/24-10.0.1.0")]
        [InlineData("10.0.0.1,10.0.0.2")]
        public void InvalidRangesAreRefused(string text)
        {
            Assert.Throws<FormatException>(() => IPRange.Parse(text));
        }

        [Fact]
        public void AListIsValidOnlyWhenEveryPartIs()
        {
            Assert.True(IPRange.IsValidIPRanges("10.0.0.1-3,192.168.1.0/24"));
            Assert.False(IPRange.IsValidIPRanges("10.0.0.1-3,,192.168.1.0/24"));
        }
    }
}

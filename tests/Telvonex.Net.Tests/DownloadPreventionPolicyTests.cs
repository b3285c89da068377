using System;
using System.Linq;
using Telvonex.Net.Discovery;
using Telvonex.Net.Ssdp.Private.Client.Presence;
using Xunit;

namespace Telvonex.Net.Tests
{
    /// <summary>When an SSDP device's description downloads are held back after failures.</summary>
    public class DownloadPreventionPolicyTests
    {
        private static readonly DateTime Now = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        private static bool IsEnforced(params PolicyEventType[] oldestFirst) =>
            new DeviceDescriptionDownloadPreventionPolicy(new FixedTime())
                .IsEnforced(oldestFirst.Select(type => new PolicyEvent(type, Now.AddMinutes(-1))).ToArray());

        [Fact]
        public void OnlyTheFailuresAfterTheLatestSuccessCount()
        {
            const PolicyEventType Failed = PolicyEventType.DownloadFailed, Success = PolicyEventType.DownloadSuccess;

            Assert.False(IsEnforced(Failed, Failed, Failed, Success));
            Assert.True(IsEnforced(Success, Failed, Failed, Failed));
        }

        private sealed class FixedTime : ITimeSource
        {
            public DateTime GetLocalTime() => Now.ToLocalTime();

            public DateTime GetUtcTime() => Now;
        }
    }
}

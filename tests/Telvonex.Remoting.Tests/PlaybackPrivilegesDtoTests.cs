using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling;
using Xunit;

namespace Telvonex.Remoting.Tests
{
    /// <summary>
    /// The user permission page saves an identity's playback settings only when HasAnyChanges says so.
    /// </summary>
    public class PlaybackPrivilegesDtoTests
    {
        [Fact]
        public void EditingOnlyTheExportOrIncidentReportFlagCountsAsAChange()
        {
            Assert.False(Loaded().HasAnyChanges);

            var export = Loaded();
            export.IsExportPrevented.Value = true;
            Assert.True(export.HasAnyChanges);

            var incidentReport = Loaded();
            incidentReport.IsIncidentReportEnabled.Value = true;
            Assert.True(incidentReport.HasAnyChanges);
        }

        private static PlaybackPrivilegesDto Loaded() => new PlaybackPrivilegesDto
        {
            IsPlaybackLimited = new ChangeAwareDto<bool?>(false),
            PlaybackLimit = new ChangeAwareDto<int?>(null),
            IsExportPrevented = new ChangeAwareDto<bool?>(false),
            IsIncidentReportEnabled = new ChangeAwareDto<bool?>(false),
        };
    }
}

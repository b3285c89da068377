using System;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Diagnostics;
using Client.Application.DiagnosticsReport.Private.Process.Plugins;
using Client.Views.Settings;
using Telvonex.SystemReport;
using Telvonex.SystemReport.Utilities;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The system report's screenshot step, cancelled while it waits for the debug overlay to be drawn. (Its dialogs'
    /// OK can't run here: their file name rule is a WPF ValidationRule, which Mono can't load.)
    /// </summary>
    public class DiagnosticsReportTests
    {
        [Fact]
        public async Task ScreenshotStep_CancelledWhileTheOverlayIsDrawn_PutsTheOverlayBack()
        {
            var overlay = RenderInformationOverlayVisibility.Visible;
            var settings = Fake<IRenderingClientSettings>.Create((name, args) =>
            {
                if (name == "set_" + nameof(IRenderingClientSettings.RenderInformationOverlayVisibility))
                    overlay = (RenderInformationOverlayVisibility)args[0];
                return name == "get_" + nameof(IRenderingClientSettings.RenderInformationOverlayVisibility) ? (object)overlay : null;
            });
            var plugin = new ScreenshotPlugin(Fake<ITemporaryDirectoryService>.Create(), settings, Fake<IFileSystemOperations>.Create());

            using (var cancel = new CancellationTokenSource(TimeSpan.FromMilliseconds(100)))
            {
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => plugin.AddToReportAsync(new ReportParameters("report"), cancel.Token));
            }

            Assert.Equal(RenderInformationOverlayVisibility.Visible, overlay);
        }
    }
}

namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows.Forms;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.Diagnostics;
  using Client.Views.Settings;

  /// <summary>
  /// A system report plugin, causing a screenshot of the all screens of the client to be included in the system report.
  /// </summary>
  [ScreenshotInformation]
  internal class ScreenshotPlugin : ISystemReportPlugin
  {
    private readonly ITemporaryDirectoryService temporaryDirectoryService;
    private readonly IRenderingClientSettings renderingClientSettings;
    private readonly IFileSystemOperations fileSystemOperations;

    public ScreenshotPlugin(ITemporaryDirectoryService temporaryDirectoryService, IRenderingClientSettings renderingClientSettings, IFileSystemOperations fileSystemOperations)
    {
      this.renderingClientSettings = renderingClientSettings;
      this.fileSystemOperations = fileSystemOperations;
      this.temporaryDirectoryService = temporaryDirectoryService;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      // Screenshots are saved to a temporary folder and then copied. The finally block deletes
      // that folder whether capture or copying succeeds, fails or is cancelled.
      var tempFolder = this.temporaryDirectoryService.CreateTemporaryDirectory();
      try
      {
        var screenShotFilePaths = await this.TakeScreenShotsAsync(tempFolder, ct);

        foreach (var screenshotFilePath in screenShotFilePaths)
        {
          var screenshotFileName = Path.GetFileName(screenshotFilePath);

          // Every path here was built with Path.Combine from a file name, so a file name is
          // expected.
          Asserter.Requires(screenshotFileName != null);

          await this.fileSystemOperations.CopyFileAsync(screenshotFilePath, Path.Combine(reportParameters.DestinationFolder, screenshotFileName), overwrite: false, ct: ct);
        }
      }
      finally
      {
        this.temporaryDirectoryService.DeleteDirectory(tempFolder);
      }
    }

    private async Task<List<string>> TakeScreenShotsAsync(string tempFolder, CancellationToken ct)
    {
      var screenShotFilePaths = new List<string>(); // The local file paths of the screenshots we take

      // The overlay is switched to its debug form so it shows in the captures. The previous value
      // is put back after the last screen.
      var oldInformationOverlayVisibility = this.renderingClientSettings.RenderInformationOverlayVisibility;
      this.renderingClientSettings.RenderInformationOverlayVisibility = RenderInformationOverlayVisibility.DebugVisible;
      // The one-second delay gives the UI time to draw the overlay. Cancelling during the delay
      // ends the step before any screen is captured.
      try
      {
        await Task.Delay(1000, ct); // Give the UI thread a chance render the information overlay before we take a screenshot
      }
      catch (OperationCanceledException)
      {
        this.renderingClientSettings.RenderInformationOverlayVisibility = oldInformationOverlayVisibility;
        throw;
      }

      // Take a screenshot of each screen in AllScreens[] and save it as a PNG file in the temporary folder.
      for (var i = 0; i < Screen.AllScreens.Length; i++)
      {
        // Each screen has its own try, so a failure is logged and the loop moves on. The returned
        // list can be shorter than the screen count, or empty.
        try
        {
          // Create the bitmap. More specifically create an in-memory image which has the same width and height as the screen.
          var screenBitmap = new Bitmap(Screen.AllScreens[i].Bounds.Width, Screen.AllScreens[i].Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

          // Create a graphics object from the bitmap. The graphics object is an interface used to take the screenshot.
          var g = Graphics.FromImage(screenBitmap);

          // Take the screenshot.
          g.CopyFromScreen(
            Screen.AllScreens[i].Bounds.X,
            Screen.AllScreens[i].Bounds.Y,
            0,
            0,
            Screen.AllScreens[i].Bounds.Size,
            CopyPixelOperation.SourceCopy);

          Log.Info($"Take screenshot with suffix {i}");

          // The name is the timestamp followed by "Screenshot" and the screen index. Screens
          // captured in the same second differ only by the index, for example "Screenshot0.png"
          // and "Screenshot1.png". The invariant culture keeps the timestamp format fixed across
          // locales.
          const string fileNamingScheme = "yyyy-MM-dd-HH-mm-ss"; // The date and time is included in the screenshot filename down to seconds to avoid an overlay in screenshot names
          var screenShotFileName = DateTime.Now.ToString(fileNamingScheme, CultureInfo.InvariantCulture) + "Screenshot" + i + ".png";
          var screenShotFullPath = Path.Combine(tempFolder, screenShotFileName);

          screenBitmap.Save(screenShotFullPath, System.Drawing.Imaging.ImageFormat.Png);

          screenShotFilePaths.Add(screenShotFullPath);

          Log.Info($"Create screenshot file {screenShotFullPath}");
        }
        catch (ArgumentOutOfRangeException e)
        {
          Log.Warn("Could not format the file path string: {0}", e.Message);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
          Log.Warn("Could not take screenshots for system report: {0}", ex.Message);
        }
      }

      this.renderingClientSettings.RenderInformationOverlayVisibility = oldInformationOverlayVisibility;

      return screenShotFilePaths;
    }
  }
}

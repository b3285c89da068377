/*
 * Converts recording files named on the command line into ASF files written next to them. Main
 * resolves the media-type service and file-format handler from a container, configures logging,
 * and checks once that LanreRen can record before it handles any argument. Each argument is taken
 * in order: a file is converted, a directory has its .acsm files converted, and anything else is
 * logged and skipped. ConvertFile reads stored frames after a 4-byte header and turns each one
 * into a media frame with the shared encodings. It then pushes each frame through a conversion
 * filter into an ASF writer.
 */
using AcsCore.Export.Asf;
using AcsCore.MediaFileFormat;
using CalriRix;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using Telvonex.MediaStreaming;
using CA.Core.Diagnostics;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RecordingToAsfConverter
{
  public static class Program
  {
    /// <summary>
    /// Main sets this once from the container, and ConvertFile uses it, so Main must resolve it
    /// before any conversion runs.
    /// </summary>
    private static ITelvonexMediaTypeService telvonexMediaTypeService;
    private static IMediaFileFormatHandler mediaFileFormatHandler;
    /// <summary>
    /// Neither encoding is reassigned in the shown code, so every frame is converted with
    /// uncompressed video and audio.
    /// </summary>
    private static VideoEncoding videoEncoding = VideoEncoding.Uncompressed;
    private static AudioEncoding audioEncoding = AudioEncoding.Uncompressed;
    [STAThread]
    public static void Main(string[] args)
    {
      try
      {
        // Set up dependency injection container here providing ITelvonexMediaTypeService singleton instance.
        var containerBuilder = new ContainerBuilder();
        // Both assemblies are registered before Build so that the two services below can be
        // resolved from the container.
        containerBuilder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
        containerBuilder.RegisterAllTypesInAssemblyOf<IMediaFileFormatHandler>();
        var container = containerBuilder.Build();
        telvonexMediaTypeService = container.Resolve<ITelvonexMediaTypeService>();
        mediaFileFormatHandler = container.Resolve<IMediaFileFormatHandler>();

        var applicationDataDirectory = GetApplicationDataDirectory();
        // Anything that fails before this line reaches the catch below while logging is still
        // unconfigured; UnhandledException still shows it on the console and in a message box.
        Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", applicationDataDirectory).Resolve(applicationDataDirectory).Activate();
        ExceptionHandler.ActivateExceptionListeners();
        // Exceptions on the Windows Forms UI thread take the same reporting path as the catch in
        // Main.
        System.Windows.Forms.Application.ThreadException += Application_ThreadException;
        Log.Info("Program start, command line: {0}", Environment.CommandLine);
        // With no arguments the program only reports the error and then exits normally.
        if (args.Length < 1)
        {
          Log.Error("Missing media file path argument.");
          MessageBox.Show("A recording media file path must be given as argument to this program.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          // The capability check runs once for all arguments. A null result means no argument is
          // converted.
          if (GetLanreRen() != null)
          {
            foreach (var arg in args)
            {
              // Arguments are processed in command-line order. An exception that escapes one
              // conversion reaches the catch in Main and ends the loop, so later arguments are not
              // processed.
              if (File.Exists(arg))
                ConvertFile(arg); // Convert file.
              else if (Directory.Exists(arg))
                ConvertDirectory(arg); // Convert all .acsm files in directory.
              else
                Log.Warn("Invalid argument: {0}", arg);
            }
          }
        }
      }
      catch (Exception exception)
      {
        UnhandledException(exception);
      }
    }

    /// <summary>
    /// Returns null after telling the user when the recording check fails, and Main treats null as
    /// a reason to skip every argument.
    /// </summary>
    private static LanreRen GetLanreRen()
    {
      // The cast fails if no class is registered under this CLSID. The resulting exception reaches
      // the catch in Main, so no argument gets converted.
      // No COM activation here: the managed stand-in of stubs/LanreRen stands for the class of this CLSID
      // (FFBCF410-CF16-4391-AB6C-B5613061EDA8).
      var lanreRen = (LanreRen)new LanreRenStandIn();
      if (!lanreRen.CheckRecordingCapability())
      {
        // This function will check COM component can be accessed and this system can support wmv decoder.
        Log.Error("LanreRen cannot record data.");
        MessageBox.Show("LanreRen cannot record data. Check that Windows Media Format WMF is installed and working.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return null;
      }
      return lanreRen;
    }

    private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
      UnhandledException(e.Exception);
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      UnhandledException((Exception)e.ExceptionObject);
    }

    /// <summary>
    /// Reports the error to the log, the console and a blocking message box.
    /// </summary>
    private static void UnhandledException(Exception exception)
    {
      Log.Fatal("Unhandled exception: {0}", exception);
      Console.WriteLine("Unhandled exception: {0}", exception); // Show in case log contains errors.
      MessageBox.Show("Unhandled exception: " + exception, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    private static string GetApplicationDataDirectory()
    {
      // Resolves to CommonApplicationData\Telvonex Communications\RecordingToAsfConverter. This
      // directory is used both to locate and to resolve the log4net template.
      return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Telvonex Communications"), "RecordingToAsfConverter");
    }

    /// <summary>
    /// Only the top level of the directory is searched, and the matching files are converted one
    /// after another.
    /// </summary>
    private static void ConvertDirectory(string directoryPath)
    {
      Log.Info("Converting directory {0}", directoryPath);
      // Convert all acsm files.
      foreach (var acsmFilePath in Directory.GetFiles(directoryPath, "*.acsm"))
      {
        ConvertFile(acsmFilePath);
      }
    }

    private static void ConvertFile(string inputFilePath)
    {
      Log.Info("Converting file {0}", inputFilePath);
      var inputFileLength = new FileInfo(inputFilePath).Length;
      Log.Info("File size: {0} bytes", inputFileLength);
      // For example, C:\rec\call.acsm maps to C:\rec\call.asf in the same folder.
      var outputFilePath = Path.ChangeExtension(inputFilePath, "asf");
      // An existing output file is never overwritten. The input is skipped with a message, and the
      // caller goes on with the next file.
      if (File.Exists(outputFilePath))
      {
        MessageBox.Show("Cannot write data to " + outputFilePath + ". The file already exists.", null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      else
      {
        // Frames of the first subtype are converted to UYVY before they reach the AsfWriter. Start
        // must run before any Write, and Stop after the last one.
        var converter = new MediaTypeConversionFilter(DirectShowMediaSubtype.MEDIASUBTYPE_TELVONEX_VIDEO_VIDEOACS, DirectShowMediaSubtype.MEDIASUBTYPE_UYVY)
        {
          Output = new AsfWriter(telvonexMediaTypeService, outputFilePath, null, null)
        };
        converter.Start();
        // FileShare.ReadWrite lets the file be opened even while another process still holds it
        // open for writing.
        using (var inputFileStream = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (var inputFileReader = new BinaryReader(inputFileStream))
        {
          var mediaFormatReader = new MediaFormatReader(mediaFileFormatHandler, inputFileReader)
          {
            // We need to skip the ACS.M file header.
            Position = 4
          };
          try
          {
            // Reading continues until the position reaches the length taken at the start. Data
            // appended later is not read, and a file of 4 bytes or less yields no frames.
            while (mediaFormatReader.Position < inputFileLength)
            {
              var storedMediaFrame = mediaFormatReader.GetFrame();
              var mediaFrame = mediaFileFormatHandler.ToMediaFrame(storedMediaFrame, videoEncoding, audioEncoding);
              converter.Write(mediaFrame);
            }
          }
          catch (UnsupportedVersionException ex)
          {
            // An unsupported version stops reading this file, but the frames written before it
            // stay in the output.
            Log.Warn(ex);
            MessageBox.Show(inputFilePath + " contains an unsupported file format.");
          }
          catch (Exception ex) when (ex.IsNotFatal())
          {
            // Recording ended abnormaly or file has no more data.
            Log.Warn(ex);
            // Non-fatal errors end the file early but still fall through to Stop, so the frames
            // already written are kept. Fatal errors skip Stop and propagate to Main.
            MessageBox.Show(inputFilePath + " could not be fully converted because of an error in the file.");
          }
          // Runs after both a normal end and a handled error, which finishes the output for this
          // file.
          converter.Stop();
        }
        Log.Info("Conversion to {0} completed", outputFilePath);
      }
    }
  }
}

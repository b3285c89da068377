/*
 * Hosts the pre-install certificate list window. Its static settings are acquired once per type
 * and register five columns with default widths, and the Settings property returns that one shared
 * instance.
 */
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificates.Install
{
  /// <summary>
  /// Interaction logic for PreInstallCSDialog.xaml.
  /// </summary>
  public partial class PreInstallCSDialog : ChromeWindow
  {
    private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<PreInstallCSDialog>(GetColumnSettings);

    public PreInstallCSDialog()
    {
      InitializeComponent();
    }

    public static IDialogSettings Settings
    {
      get { return settings; }
    }

    private static DialogSettings GetColumnSettings()
    {
      var settings = new DialogSettings();

      // The file name column reuses the issuer width, and the Issue column below reuses the expiry
      // width.
      settings.Register("FileName", DefaultColumnWidths.CertificateIssuedBy, true);
      settings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
      settings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
      settings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);
      settings.Register("Issue", DefaultColumnWidths.CertificateValidTo, true);

      return settings;
    }
  }
}

namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Input;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.UI.UIDispatcher;

  using Client.Common.RenderWindow;

  /// <summary>
  /// Interaction logic for EditCameraViewFrameDialog.xaml
  /// </summary>
  public partial class EditCameraViewFrameDialog : ChromeWindow
  {
    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="T:Client.Configuration.Cameras.ViewSettings.EditCameraViewFrameDialog" /> class.
    /// </summary>
    public EditCameraViewFrameDialog()
    {
      // The focus call below needs the named text box, which exists only after
      // InitializeComponent.
      this.InitializeComponent();

      // Set focus on name
      FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.TextBoxViewFrameName);

      // Select all on the edit box.
      ServiceLocator.Get<IDispatcherService>().BeginDispatchOnUIThread(
        () =>
        {
          // Queued rather than called directly, so the selection happens after the constructor has
          // finished.
          this.TextBoxViewFrameName.SelectAll();
        });
    }
  }
}

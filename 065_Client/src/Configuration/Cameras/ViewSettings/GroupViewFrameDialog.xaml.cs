namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Input;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.UI.UIDispatcher;

  using Client.Common.RenderWindow;

  /// <summary>
  /// Interaction logic for GroupViewFrameDialog.xaml
  /// </summary>
  public partial class GroupViewFrameDialog : ChromeWindow
  {
    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="T:Client.Configuration.Cameras.ViewSettings.GroupViewFrameDialog" /> class.
    /// </summary>
    public GroupViewFrameDialog()
    {
      // The named text box used below exists only after InitializeComponent.
      this.InitializeComponent();

      // Set focus on name
      FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.TextBoxViewFrameName);

      // Select all on the edit box.
      ServiceLocator.Get<IDispatcherService>().BeginDispatchOnUIThread(
        () =>
        {
          // Dispatched so the text is selected only after construction completes, not while the
          // window is still being built.
          this.TextBoxViewFrameName.SelectAll();
        });
    }
  }
}

namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Diagnostics.CodeAnalysis;
  using System.Windows;
  using System.Windows.Input;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.UI.UIDispatcher;

  using Client.Common.RenderWindow;
  using Client.Common.UI.UIHelpers;
  using Client.Views.Data;

  /// <summary>
  /// Interaction logic for WebpageViewFrameDialog.xaml
  /// </summary>
  public partial class WebpageViewFrameDialog : ChromeWindow
  {
    /// <summary>Identifies the <see cref="WebpageViewFrame"/> property.</summary>
    public static readonly DependencyProperty WebpageViewFrameProperty =
      DependencyProperty.Register(nameof(WebpageViewFrame), typeof(WebpageViewFrame), typeof(WebpageViewFrameDialog));

    /// <inheritdoc />
    /// <summary>
    /// Initializes a new instance of the <see cref="T:Client.Configuration.Cameras.ViewSettings.WebpageViewFrameDialog" /> class.
    /// </summary>
    public WebpageViewFrameDialog()
    {
      // The named text boxes used below exist only after InitializeComponent.
      this.InitializeComponent();

      // Set focus on name
      FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.TextBoxName);
      FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.TextBoxName);

      // Select all on the edit box.
      ServiceLocator.Get<IDispatcherService>().BeginDispatchOnUIThread(
        () =>
        {
          // Queued on the UI thread so the name is selected only after the constructor has
          // returned.
          this.TextBoxName.SelectAll();
        });
    }

    /// <summary>
    /// Gets or sets the web page frame.
    /// </summary>
    public WebpageViewFrame WebpageViewFrame
    {
      get
      {
        // Backed by a dependency property, so the frame can take part in WPF binding.
        return (WebpageViewFrame)this.GetValue(WebpageViewFrameProperty);
      }

      set
      {
        this.SetValue(WebpageViewFrameProperty, value);
      }
    }

    private void OnOKClicked(object sender, RoutedEventArgs e)
    {
      // When ValidateAndUpdate returns false, the dialog stays open and DialogResult stays unset.
      if (!DataBindingHelper.ValidateAndUpdate(this))
      {
        return;
      }

      // Setting DialogResult closes the dialog, and ShowDialog returns true.
      this.DialogResult = true;
    }
  }
}

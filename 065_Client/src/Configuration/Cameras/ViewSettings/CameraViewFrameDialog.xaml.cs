namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.UI.UIDispatcher;

  using Client.Common.UI.UIHelpers;
  using Client.LiveView.Views.Data;

  /// <summary>
  /// Dialog for editing the name and selected camera of a camera view frame.
  /// </summary>
  public partial class CameraViewFrameDialog
  {
    /// <summary>
    /// CameraViewFrame dependency property.
    /// </summary>
    public static readonly DependencyProperty CameraViewFrameProperty =
      DependencyProperty.Register("CameraViewFrame", typeof(CameraViewFrameDO), typeof(CameraViewFrameDialog));

    /// <summary>
    /// Initializes a new instance of the <see cref="CameraViewFrameDialog"/> class.
    /// </summary>
    public CameraViewFrameDialog()
    {
      this.InitializeComponent();
      // Puts keyboard focus on the name box so the user can type a name straight away.
      FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), this.TextBoxViewFrameName);
      var dispatcher = ServiceLocator.Get<IDispatcherService>();
      // Selection is queued on the dispatcher so it runs after the window has loaded and the text
      // is bound.
      dispatcher.BeginDispatchOnUIThread(() => this.TextBoxViewFrameName.SelectAll());
    }

    /// <summary>
    /// Gets or sets CameraViewFrame dependenct property.
    /// </summary>
    public CameraViewFrameDO CameraViewFrame
    {
      get { return (CameraViewFrameDO)this.GetValue(CameraViewFrameProperty); }
      set { this.SetValue(CameraViewFrameProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the name was changed by the user.
    /// </summary>
    public bool NameChangedByUser { get; set; }

    /// <summary>
    /// OK button clicked event handler.
    /// </summary>
    private void OnOKClicked(object sender, RoutedEventArgs e)
    {
      // Pushes pending bindings to the source; on a validation failure the dialog stays open.
      if (!DataBindingHelper.ValidateAndUpdate(this))
      {
        return;
      }

      // Setting DialogResult closes the dialog and returns true from ShowDialog.
      this.DialogResult = true;
    }

    private void ComboBoxCameras_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The name follows the chosen camera until the user edits it.
      if (!this.NameChangedByUser)
      {
        // Setting Name updates the text box through the binding, which raises TextChanged and sets
        // NameChangedByUser to true.
        this.CameraViewFrame.Name = this.CameraViewFrame.CameraInfo.Name;
        // Resets the flag that the TextChanged raised by the line above has just set, so later
        // camera choices keep renaming.
        this.NameChangedByUser = false;
      }
    }

    private void TextBoxViewFrameName_OnTextChanged(object sender, TextChangedEventArgs e)
    {
      // Also runs for programmatic text changes, including the initial binding.
      this.NameChangedByUser = true;
    }
  }
}

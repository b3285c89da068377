using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Input;
using Client.LiveView.WorkspaceLiveView.Private.ImageEnhancement;

namespace Client.LiveView.WorkspaceLiveView.ImageEnhancement
{
  /// <summary>
  /// Image enhancement tool
  /// </summary>
  public partial class ImageEnhancementTool : UserControl
  {
    #region Constructor

    /// <summary>
    /// The markup holds the enhancement check box and level slider of the camera frame.
    /// </summary>
    public ImageEnhancementTool()
    {
      // Loads the XAML part of this partial class; it has to run before any named element is
      // touched.
      InitializeComponent();
    }

    #endregion Constructor

    /// <summary>
    /// Runs the view model's MouseLeftButtonUpCommand when the left mouse button is released on the
    /// tool (its check box or slider included).
    /// </summary>
    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var command = (DataContext as IImageEnhancementToolViewModel)?.MouseLeftButtonUpCommand;
      if (command != null && command.CanExecute(null))
      {
        command.Execute(null);
      }
    }
  }
}

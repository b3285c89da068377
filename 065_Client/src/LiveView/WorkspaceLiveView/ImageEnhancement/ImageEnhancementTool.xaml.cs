using System.CodeDom.Compiler;
using System.Windows.Controls;

namespace Client.LiveView.WorkspaceLiveView.ImageEnhancement
{
  /// <summary>
  /// Image enhancement tool
  /// </summary>
  public partial class ImageEnhancementTool : UserControl
  {
    #region Constructor

    /// <summary>
    /// The markup declares no content, so the control renders empty until elements are added to the
    /// XAML.
    /// </summary>
    public ImageEnhancementTool()
    {
      // Loads the XAML part of this partial class; it has to run before any named element is
      // touched.
      InitializeComponent();
    }

    #endregion Constructor
  }
}

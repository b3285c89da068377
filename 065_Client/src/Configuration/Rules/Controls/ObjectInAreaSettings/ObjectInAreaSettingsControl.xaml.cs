using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.ObjectInAreaSettings;

/// <summary>
/// Interaction logic for ObjectInAreaSettingsControl.xaml
/// </summary>
public partial class ObjectInAreaSettingsControl : Grid
{
  public ObjectInAreaSettingsControl()
  {
    // The XAML root is a Grid matching this base class; changing either alone breaks the build.
    InitializeComponent();
  }
}

using System.Windows.Controls;

namespace Client.Tabs.Main.Private;

public partial class MainMenuView : UserControl
{
    /// <summary>
    /// This holds no logic beyond loading the XAML.
    /// </summary>
    public MainMenuView()
    {
        InitializeComponent();
    }
}

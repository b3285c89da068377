using System.Windows.Controls;
using Telvonex.DependencyInjection;

namespace Client.Tabs.Main.Private;

public partial class MainMenuView : UserControl
{
    /// <summary>
    /// Shows the application menu of the container (AcsMainMenuViewModel in this start); the main tab view places it in
    /// its tab strip.
    /// </summary>
    public MainMenuView()
    {
        InitializeComponent();
        DataContext = ServiceResolver.Resolve<IMainMenuViewModel>();
    }
}

/*
 * Code-behind for the welcome tab view; it only loads the XAML markup and holds no logic of its
 * own.
 */
using Telvonex.DependencyInjection;
using Client.Application.Workspace;
using System.Windows;
using System.Windows.Controls;

namespace Client.Tabs.Welcome
{
    /// <summary>
    /// Interaction logic for WelcomeTabView.xaml
    /// </summary>
    public partial class WelcomeTabView : UserControl
    {
        public WelcomeTabView()
        {
            this.InitializeComponent();
        }

    }
}

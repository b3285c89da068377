/*
 * Code-behind for the help splash window; it only loads its XAML markup.
 */
using System.Windows;

namespace Client.Application.Help.Private
{
    public partial class HelpSplashWindow : Window
    {
        public HelpSplashWindow()
        {
            this.InitializeComponent();
        }
    }
}

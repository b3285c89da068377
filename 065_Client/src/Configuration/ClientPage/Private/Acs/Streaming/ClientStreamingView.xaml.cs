/*
 * Code-behind whose constructor only calls InitializeComponent to build the view defined in its
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI;
using Client.Common.RenderWindow;
using Client.Views.Settings;

namespace Client.Configuration.ClientPage.Private.Acs.Streaming
{
    public partial class ClientStreamingView
    {
        public ClientStreamingView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control; its constructor only loads the content defined in its XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
    /// <summary>
    /// Interaction logic for PribeVoUpdateContainerView.xaml
    /// </summary>
    public partial class PribeVoUpdateContainerView : UserControl
    {
        public PribeVoUpdateContainerView()
        {
            InitializeComponent();
        }
    }
}

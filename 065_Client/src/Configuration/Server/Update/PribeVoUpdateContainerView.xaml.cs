/*
 * WPF user control whose content and behavior come entirely from its paired XAML markup.
 */
using System.Windows.Controls;

namespace Client.Configuration.Server.Update
{
    /// <summary>
    /// Interaction logic for PribeVoUpdateContainerView.xaml
    /// </summary>
    public partial class PribeVoUpdateContainerView : UserControl
    {
        public PribeVoUpdateContainerView()
        {
            // Loads the XAML-defined content; without this call the control renders empty.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the customize control, which only builds its XAML-defined content.
 */
namespace Client.Configuration.CustomizeTab.Private
{
    using System.Windows.Controls;

    public partial class CustomizeControl : UserControl
    {
        public CustomizeControl()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for the servers control; its constructor only builds the markup-defined component
 * tree.
 */
namespace Client.Configuration.Servers
{
    using System.Windows.Controls;


    using Client.Common.UI;

    public partial class ServersControl
    {
        public ServersControl()
        {
            InitializeComponent();
        }
    }
}

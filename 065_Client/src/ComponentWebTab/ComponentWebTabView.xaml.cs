/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.Logging;

namespace Client.ComponentWebTab
{
    public partial class ComponentWebTabView : UserControl
    {
        public ComponentWebTabView()
        {
            InitializeComponent();
        }
    }
}

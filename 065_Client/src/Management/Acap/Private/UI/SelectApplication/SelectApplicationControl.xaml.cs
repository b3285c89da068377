/*
 * Code-behind for the application selection control; its constructor only loads the XAML-defined
 * content and holds no logic of its own.
 */
using Client.Common;
using Client.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.Acap.Private.UI.SelectApplication
{
    /// <summary> 
    /// Interaction logic for SelectApplicationControl.xaml 
    /// </summary>
    public partial class SelectApplicationControl : UserControl
    {
        public SelectApplicationControl()
        {
            InitializeComponent();
        }
    }
}

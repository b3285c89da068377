/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    public partial class ViewImageControl : UserControl
    {
        public ViewImageControl()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind that only loads the control's XAML-defined layout.
 */
namespace Client.Views.Map.Web
{
    using System.Windows.Controls;

    public partial class WebMapItemView : UserControl
    {
        public WebMapItemView()
        {
            this.InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Client.Views.Map.Buttons
{
    /// <summary>
    /// Interaction logic for ButtonMapItemView.xaml
    /// </summary>
    public partial class ButtonMapItemView : UserControl
    {
        /// <summary>
        /// The layout is declared in XAML; the constructor only loads it.
        /// </summary>
        public ButtonMapItemView()
        {
            InitializeComponent();
        }
    }
}

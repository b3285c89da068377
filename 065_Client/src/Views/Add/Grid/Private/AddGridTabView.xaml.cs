#pragma warning disable 1591

namespace Client.Views.Add.Grid.Private
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddGridTabView.xaml
    /// </summary>
    public partial class AddGridTabView : UserControl
    {
        /// <summary>Initializes a new instance of the <see cref="AddGridTabView" /> class.</summary>
        public AddGridTabView()
        {
            // The named elements from AddGridTabView.xaml exist only after this call.
            InitializeComponent();
        }
    }
}

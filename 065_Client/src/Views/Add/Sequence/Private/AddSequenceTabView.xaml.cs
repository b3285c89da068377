using System.Windows.Controls;

namespace Client.Views.Add.Sequence.Private;

/// <summary>
/// Interaction logic for AddSequenceTabView.xaml
/// </summary>
public partial class AddSequenceTabView : UserControl
{
    /// <summary>
    /// Builds the XAML-named elements; they are null until this runs.
    /// </summary>
    public AddSequenceTabView()
    {
        InitializeComponent();
    }
}

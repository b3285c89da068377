/*
 * Code-behind that only loads the XAML layout of the result view.
 */
using System.Windows.Controls;

namespace Client.Recordings.SmartSearch.Private;

public partial class ResultView : UserControl
{
    public ResultView() => this.InitializeComponent();
}

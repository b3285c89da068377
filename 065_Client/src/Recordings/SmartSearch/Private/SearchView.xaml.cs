/*
 * Code-behind that only loads the XAML layout of the search view.
 */
using System.Windows.Controls;

namespace Client.Recordings.SmartSearch.Private;

public partial class SearchView : UserControl
{
    public SearchView() => this.InitializeComponent();
}

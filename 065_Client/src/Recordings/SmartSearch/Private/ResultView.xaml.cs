using System.Windows.Controls;

namespace Client.Recordings.SmartSearch.Private;

public partial class ResultView : UserControl
{
    public ResultView() => this.InitializeComponent();

    /// <summary>
    /// Hands the results the user selects to the tab's SelectedResults, which the bookmark and export-list commands
    /// act on.
    /// </summary>
    private void OnResultsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var selectedResults = (DataContext as SmartSearchTabViewModel)?.SelectedResults;
        if (selectedResults == null)
        {
            return;
        }

        foreach (var item in e.RemovedItems)
        {
            selectedResults.Remove(item);
        }

        foreach (var item in e.AddedItems)
        {
            if (!selectedResults.Contains(item))
            {
                selectedResults.Add(item);
            }
        }
    }
}

/*
 * Delegate that builds a main server-selection control view model from selection parameters.
 */
namespace Client.Common.UI.Controls.ServerSelection
{
    public delegate IMainServerSelectionControlViewModel MainServerSelectionViewModelProvider(
        ServerSelectionControlParameters parameters);
}

/*
 * Delegate that builds a dialog server-selection view model from the given parameters.
 */
namespace Client.Common.UI.Controls.ServerSelection;

public delegate IDialogServerSelectionControlViewModel DialogServerSelectionViewModelProvider(ServerSelectionControlParameters parameters);

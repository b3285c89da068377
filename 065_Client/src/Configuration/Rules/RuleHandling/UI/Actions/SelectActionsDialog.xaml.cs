using System.Windows;

using Client.Common.RenderWindow;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public partial class SelectActionsDialog : ChromeDialogWindow
{
	/// <summary>
	/// Create a new default <see cref="SelectActionsDialog" />.
	/// </summary>
	public SelectActionsDialog()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Sizing and placement are done only once the window has loaded.
	/// </summary>
	private void OnLoaded(object? sender, RoutedEventArgs e) => SetHeightAndPositionFromScreen();
}

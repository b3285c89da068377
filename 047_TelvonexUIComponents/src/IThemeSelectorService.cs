using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Telvonex.UI.Components;

/// <summary>
/// The themes an application can switch between and the selected one; Initialize adds the
/// built-in Light and Dark themes.
/// </summary>
public interface IThemeSelectorService : INotifyPropertyChanged
{
	ObservableCollection<Theme> Themes { get; }

	Theme SelectedTheme { get; set; }

	void Initialize(string extendedThemesFolderPath = null);
}

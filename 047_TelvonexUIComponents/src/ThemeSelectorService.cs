/*
 * Keeps a list of themes and applies the selected one by pointing resource dictionaries in the
 * application resources at a new Source. Initialize must run first: it fills the list with Light
 * and Dark and selects Light, which triggers the first swap. Each selection raises PropertyChanged
 * and then updates the first BrushResourceDictionary found. If a folder was given, it also points
 * the first ThemeBrushResourceDictionary found at that folder plus the theme name and ".xaml". If
 * no such dictionary is merged into the application resources, the swap does nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Telvonex.UI.Components.Private;
using JetBrains.Annotations;

namespace Telvonex.UI.Components;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public sealed class ThemeSelectorService
	: IThemeSelectorService, INotifyPropertyChanged
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Theme selectedTheme;

	private string additionalResourcesPath;

	public ObservableCollection<Theme> Themes { get; } = new();

	public Theme SelectedTheme
	{
		get => this.selectedTheme;
		set
		{
			// Themes compare by value, so a new Theme with the same name and URI as a listed one
			// is accepted.
			if (!this.Themes.Contains(value))
			{
				throw new ArgumentException("Theme not in collection", nameof(value));
			}

			this.selectedTheme = value;
			this.OnPropertyChanged();
			this.UpdateResources(value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplay => $"{nameof(this.SelectedTheme)}={this.SelectedTheme}, Count={this.Themes.Count}";

	public event PropertyChangedEventHandler PropertyChanged;

	public void Initialize([CanBeNull] string extendedThemesFolderPath = null)
	{
		// A slash is appended so the file name forms a path segment: "Themes" becomes
		// "Themes/Light.xaml".
		if (!string.IsNullOrWhiteSpace(extendedThemesFolderPath) && !extendedThemesFolderPath.EndsWith("/", StringComparison.OrdinalIgnoreCase))
		{
			extendedThemesFolderPath += "/";
		}

		this.additionalResourcesPath = extendedThemesFolderPath;

		this.Themes.Clear();

		var lightTheme = new Theme("Light", ResourcePath.LightUri);
		var darkTheme = new Theme("Dark", ResourcePath.DarkUri);

		this.Themes.Add(lightTheme);
		this.Themes.Add(darkTheme);

		this.SelectedTheme = this.Themes.First();
	}

	private void UpdateResources(Theme theme)
	{
		UpdateResourceDictionaries<BrushResourceDictionary>(Application.Current.Resources, theme.Uri);

		if (!string.IsNullOrWhiteSpace(this.additionalResourcesPath))
		{
			var path = this.additionalResourcesPath + theme.Name + ".xaml";
			UpdateResourceDictionaries<ThemeBrushResourceDictionary>(Application.Current.Resources, new Uri(path));
		}
	}

	private static bool UpdateResourceDictionaries<TResourceDictionary>(ResourceDictionary currentResourceDictionary, Uri uri)
		where TResourceDictionary : ResourceDictionary
	{
		if (currentResourceDictionary is TResourceDictionary typedResourceDictionary)
		{
			// Comparing first avoids assigning Source again when the theme is unchanged.
			if (typedResourceDictionary.Source != uri)
			{
				typedResourceDictionary.Source = uri;
			}

			return true;
		}

		// The search goes depth-first through merged dictionaries and stops at the first match, so
		// only one dictionary of each type is updated.
		foreach (var dictionary in currentResourceDictionary.MergedDictionaries)
		{
			if (UpdateResourceDictionaries<TResourceDictionary>(dictionary, uri))
			{
				return true;
			}
		}

		return false;
	}

	private void OnPropertyChanged([CallerMemberName] string propertyName = null)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}

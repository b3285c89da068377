/*
 * A marker type that ThemeSelectorService searches for when it swaps the extra theme dictionary
 * loaded from a folder.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Telvonex.UI.Components;

[SuppressMessage("ReSharper", "Xaml.MissingGridIndex")]
public sealed class ThemeBrushResourceDictionary
	: ResourceDictionary
{
}

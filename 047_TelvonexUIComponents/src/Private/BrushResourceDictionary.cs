/*
 * A marker subclass: ThemeSelectorService finds the built-in theme brush dictionary by this type.
 */
using System.Windows;

namespace Telvonex.UI.Components.Private;

internal sealed class BrushResourceDictionary
	: ResourceDictionary
{
}

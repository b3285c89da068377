/*
 * Walks up the visual tree recursively and returns the nearest ancestor of type T, excluding the
 * start element, or null once the root is reached.
 */
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;

namespace Telvonex.UI.Components.Util;

/// <summary>
/// Helper extensions for <see cref="VisualTreeHelper"/>.
/// </summary>
internal static class VisualTreeHelperExtensions
{
	public static T TryFindParent<T>([NotNull] this DependencyObject source)
		where T : DependencyObject
	{
		var parent = VisualTreeHelper.GetParent(source);
		if (parent == null)
		{
			return null;
		}

		return parent as T ?? parent.TryFindParent<T>();
	}
}

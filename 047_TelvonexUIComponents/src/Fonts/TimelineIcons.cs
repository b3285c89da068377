/*
 * Pairs each timeline icon's resource name with its character code, written as a one-character
 * string, so an icon can be referred to by name or shown directly as text.
 */
namespace Telvonex.UI.Components.Fonts;

public static class TimelineIcons
{
	public static string CircleIconName => "Telvonex.FontIcons.Circle.Filled";

	/// <summary>
	/// The C# \x escape takes up to four hex digits here, giving exactly one UTF-16 character.
	/// </summary>
	public static string CircleIconUnicodeString => "\xF2BC";

	public static string BookmarkIconName => "Telvonex.FontIcons.Bookmark.Filled";

	public static string BookmarkIconUnicodeString => "\xF1F5";

	public static string TagIconName => "Telvonex.FontIcons.Tag.Filled";

	public static string TagIconUnicodeString => "\xF794";

	public static string SearchIconName => "Telvonex.FontIcons.Search.Filled";

	public static string SearchIconUnicodeString => "\xF69A";

	public static string DiamondIconName => "Telvonex.FontIcons.Diamond.Filled";

	public static string DiamondIconUnicodeString => "\xE4CB";
}

/*
 * Holds constant icon resource names, one per license state, so views can choose an icon by name
 * without repeating the strings.
 */
namespace Telvonex.UI.Components.Fonts;

public static class LicenseIcons
{
	public static string SystemLicensedIconName => "Telvonex.FontIcons.Check.Mark.Circle.Regular";

	public static string SystemLicenseGraceIconName => "Telvonex.FontIcons.Clock.Regular";

	public static string SystemSyncRequiredIconName => "Telvonex.FontIcons.Arrow.Sync.Circle.Regular";

	public static string SystemInTrialIconName => "Telvonex.FontIcons.Calendar.Info";

	public static string SystemUnlicensedIconName => "Telvonex.FontIcons.Dismiss.Circle.Regular";
}

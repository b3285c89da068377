/*
 * Declares ThemeImageExtension subclasses that each supply one image by file name. Every class
 * resolves the theme service and theme image cache through ServiceResolver in its constructor,
 * then passes them, with its fixed file name and the string "Client", to the base class.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
	/// <summary>
	/// Each class carries its own suppression of the one-class-per-file rule, so a new class added
	/// here needs the attribute as well. ImageFileName is public so other code can refer to the
	/// same image.
	/// </summary>
	[SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
	public class AcsCameraExtension : ThemeImageExtension
	{
        public static readonly string ImageFileName = "AcsCamera.png";

        /// <summary>
        /// Services are resolved on every construction rather than held in a field, so each
        /// instance gets whatever ServiceResolver returns at that moment.
        /// </summary>
        public AcsCameraExtension() : base(
            ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
            ImageFileName,
            "Client") { }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
	public class AcsWarningExtension : ThemeImageExtension
	{
        public static readonly string ImageFileName = "AcsWarning.png";

        public AcsWarningExtension() : base(
            ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
            ImageFileName,
            "Client") { }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
	public class AddDeviceFromAddressExtension : ThemeImageExtension
	{
        public static readonly string ImageFileName = "Add-device-from-address.png";

        public AddDeviceFromAddressExtension() : base(
            ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
            ImageFileName,
            "Client") { }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
	public class AddDevicesFromRangeExtension : ThemeImageExtension
	{
        public static readonly string ImageFileName = "Add-devices-from-range.png";

        public AddDevicesFromRangeExtension() : base(
            ServiceResolver.Resolve<IThemeService>(),
            ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(),
            ImageFileName,
            "Client") { }
    }
}

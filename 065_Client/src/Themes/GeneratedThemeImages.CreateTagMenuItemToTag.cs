namespace Client.Themes
{
    using System.Diagnostics.CodeAnalysis;

    using Telvonex.DependencyInjection;
    using Telvonex.Themes;
    using Telvonex.Themes.ThemeImage;

    /// <summary>
    /// A theme image extension representing the image for "CreateTagMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CreateTagMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "CreateTagMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateTagMenuItemExtension"/> class.
        /// </summary>
        public CreateTagMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "CreateTagMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Customize.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CustomizeExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Customize.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomizeExtension"/> class.
        /// </summary>
        public CustomizeExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Customize.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "DeleteTagMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DeleteTagMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "DeleteTagMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteTagMenuItemExtension"/> class.
        /// </summary>
        public DeleteTagMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "DeleteTagMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Edit.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EditExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Edit.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EditExtension"/> class.
        /// </summary>
        public EditExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Edit.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EditMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EditMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EditMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EditMenuItemExtension"/> class.
        /// </summary>
        public EditMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EditMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EncoderNoContactWithServer.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EncoderNoContactWithServerExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EncoderNoContactWithServer.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderNoContactWithServerExtension"/> class.
        /// </summary>
        public EncoderNoContactWithServerExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EncoderNoContactWithServer.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EncoderWhite.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EncoderWhiteExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EncoderWhite.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderWhiteExtension"/> class.
        /// </summary>
        public EncoderWhiteExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EncoderWhite.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EncoderWrongTime.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EncoderWrongTimeExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EncoderWrongTime.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoderWrongTimeExtension"/> class.
        /// </summary>
        public EncoderWrongTimeExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EncoderWrongTime.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EventConfiguration.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EventConfigurationExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EventConfiguration.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EventConfigurationExtension"/> class.
        /// </summary>
        public EventConfigurationExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EventConfiguration.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "EventConfigurationMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EventConfigurationMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "EventConfigurationMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="EventConfigurationMenuItemExtension"/> class.
        /// </summary>
        public EventConfigurationMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "EventConfigurationMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "FullScreenToolBarIcon_SizeDown.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class FullScreenToolBarIconSizeDownExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "FullScreenToolBarIcon_SizeDown.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="FullScreenToolBarIconSizeDownExtension"/> class.
        /// </summary>
        public FullScreenToolBarIconSizeDownExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "FullScreenToolBarIcon_SizeDown.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "FullScreenToolBarIcon_SizeUp.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class FullScreenToolBarIconSizeUpExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "FullScreenToolBarIcon_SizeUp.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="FullScreenToolBarIconSizeUpExtension"/> class.
        /// </summary>
        public FullScreenToolBarIconSizeUpExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "FullScreenToolBarIcon_SizeUp.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "generic_picture.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class GenericPictureExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "generic_picture.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericPictureExtension"/> class.
        /// </summary>
        public GenericPictureExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "generic_picture.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Harddrive.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class HarddriveExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Harddrive.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="HarddriveExtension"/> class.
        /// </summary>
        public HarddriveExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Harddrive.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "ImageSettings.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ImageSettingsExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "ImageSettings.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageSettingsExtension"/> class.
        /// </summary>
        public ImageSettingsExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "ImageSettings.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "InformationBlue.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class InformationBlueExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "InformationBlue.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationBlueExtension"/> class.
        /// </summary>
        public InformationBlueExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "InformationBlue.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "InputOutputSettingsMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class InputOutputSettingsMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "InputOutputSettingsMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="InputOutputSettingsMenuItemExtension"/> class.
        /// </summary>
        public InputOutputSettingsMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "InputOutputSettingsMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "InstallAcapMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class InstallAcapMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "InstallAcapMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallAcapMenuItemExtension"/> class.
        /// </summary>
        public InstallAcapMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "InstallAcapMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "License.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class LicenseExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "License.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseExtension"/> class.
        /// </summary>
        public LicenseExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "License.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "LiveViewSettings.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class LiveViewSettingsExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "LiveViewSettings.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveViewSettingsExtension"/> class.
        /// </summary>
        public LiveViewSettingsExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "LiveViewSettings.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "LiveViewSettingsMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class LiveViewSettingsMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "LiveViewSettingsMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveViewSettingsMenuItemExtension"/> class.
        /// </summary>
        public LiveViewSettingsMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "LiveViewSettingsMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "LogFlyoutIcon.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class LogFlyoutIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "LogFlyoutIcon.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFlyoutIconExtension"/> class.
        /// </summary>
        public LogFlyoutIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "LogFlyoutIcon.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "MarkInMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class MarkInMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "MarkInMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkInMenuItemExtension"/> class.
        /// </summary>
        public MarkInMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "MarkInMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "MarkOutMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class MarkOutMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "MarkOutMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkOutMenuItemExtension"/> class.
        /// </summary>
        public MarkOutMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "MarkOutMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "MenuButton.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class MenuButtonExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "MenuButton.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuButtonExtension"/> class.
        /// </summary>
        public MenuButtonExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "MenuButton.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "OpenTagFolder.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class OpenTagFolderExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "OpenTagFolder.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenTagFolderExtension"/> class.
        /// </summary>
        public OpenTagFolderExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "OpenTagFolder.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "OpenTagFolderSelected.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class OpenTagFolderSelectedExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "OpenTagFolderSelected.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenTagFolderSelectedExtension"/> class.
        /// </summary>
        public OpenTagFolderSelectedExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "OpenTagFolderSelected.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "OpenWarningFolder.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class OpenWarningFolderExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "OpenWarningFolder.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWarningFolderExtension"/> class.
        /// </summary>
        public OpenWarningFolderExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "OpenWarningFolder.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "OpenWarningFolderMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class OpenWarningFolderMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "OpenWarningFolderMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWarningFolderMenuItemExtension"/> class.
        /// </summary>
        public OpenWarningFolderMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "OpenWarningFolderMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "OpenWarningFolderSelected.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class OpenWarningFolderSelectedExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "OpenWarningFolderSelected.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenWarningFolderSelectedExtension"/> class.
        /// </summary>
        public OpenWarningFolderSelectedExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "OpenWarningFolderSelected.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "picture.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class PictureExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "picture.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="PictureExtension"/> class.
        /// </summary>
        public PictureExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "picture.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "PlayLogIcon.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class PlayLogIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "PlayLogIcon.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayLogIconExtension"/> class.
        /// </summary>
        public PlayLogIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "PlayLogIcon.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Ptz.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class PtzExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Ptz.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="PtzExtension"/> class.
        /// </summary>
        public PtzExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Ptz.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RecordingSettings.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RecordingSettingsExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RecordingSettings.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingSettingsExtension"/> class.
        /// </summary>
        public RecordingSettingsExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RecordingSettings.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Refresh.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RefreshExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Refresh.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshExtension"/> class.
        /// </summary>
        public RefreshExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Refresh.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RefreshMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RefreshMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RefreshMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshMenuItemExtension"/> class.
        /// </summary>
        public RefreshMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RefreshMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RemoveViewMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RemoveViewMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RemoveViewMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveViewMenuItemExtension"/> class.
        /// </summary>
        public RemoveViewMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RemoveViewMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RenameTagMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RenameTagMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RenameTagMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RenameTagMenuItemExtension"/> class.
        /// </summary>
        public RenameTagMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RenameTagMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RestartCameraMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RestartCameraMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RestartCameraMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RestartCameraMenuItemExtension"/> class.
        /// </summary>
        public RestartCameraMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RestartCameraMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "RestoreCameraMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class RestoreCameraMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "RestoreCameraMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreCameraMenuItemExtension"/> class.
        /// </summary>
        public RestoreCameraMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "RestoreCameraMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "SaveLogIcon.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class SaveLogIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "SaveLogIcon.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveLogIconExtension"/> class.
        /// </summary>
        public SaveLogIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "SaveLogIcon.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Schedule.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ScheduleExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Schedule.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleExtension"/> class.
        /// </summary>
        public ScheduleExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Schedule.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "ScheduledExport.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ScheduledExportExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "ScheduledExport.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledExportExtension"/> class.
        /// </summary>
        public ScheduledExportExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "ScheduledExport.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "SnapshotToolBarIcon.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class SnapshotToolBarIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "SnapshotToolBarIcon.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotToolBarIconExtension"/> class.
        /// </summary>
        public SnapshotToolBarIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "SnapshotToolBarIcon.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "StopStreamingMenuItem.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class StopStreamingMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "StopStreamingMenuItem.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="StopStreamingMenuItemExtension"/> class.
        /// </summary>
        public StopStreamingMenuItemExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "StopStreamingMenuItem.png", "Client")
        {
        }
    }

    /// <summary>
    /// A theme image extension representing the image for "Tag.png".
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class TagExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name from which the theme image resource is constructed.
        /// </summary>
        public static readonly string ImageFileName = "Tag.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="TagExtension"/> class.
        /// </summary>
        public TagExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), "Tag.png", "Client")
        {
        }
    }
}

/*
 * Defines a set of theme image extension classes, one per image, that differ only in their class
 * name and the PNG file name they pass to ThemeImageExtension. Each parameterless constructor
 * resolves IThemeService and IThemeImageCache through the static ServiceResolver. It then hands
 * those two services, its own ImageFileName and the string "Client" to the base constructor. To
 * add an image, copy a class and change its name and file name.
 */
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// SA1402 is suppressed on each class so that all these image extensions can share one file;
    /// the attribute only affects StyleCop analysis, not behaviour.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class AddViewIconExtension : ThemeImageExtension
    {
        /// <summary>
        /// Public and static, so other code can read the file name without creating an extension;
        /// the constructor passes this same value to the base class.
        /// </summary>
        public static readonly string ImageFileName = "AddViewIcon.png";

        /// <summary>
        /// Both services are resolved on every construction, so they must be resolvable through
        /// ServiceResolver before any instance is created.
        /// </summary>
        public AddViewIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Same shape as AddViewIconExtension; only the class name and ImageFileName differ.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class CameraFeaturesExtension : ThemeImageExtension
    {
        /// <summary>
        /// The file name is a bare name with no folder part; turning it into an image is left to
        /// ThemeImageExtension with the resolved services.
        /// </summary>
        public static readonly string ImageFileName = "CameraFeatures.png";

        public CameraFeaturesExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Another copy of the same pattern, for the delete view icon.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class DeleteViewIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DeleteViewIcon.png";

        /// <summary>
        /// Resolves its services afresh rather than sharing them with sibling classes, so
        /// constructing several icons repeats the resolver calls.
        /// </summary>
        public DeleteViewIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Same pattern, for the edit view icon.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class EditViewIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "EditViewIcon.png";

        public EditViewIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Same pattern, for the import and export image.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class ImportExportExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "ImportExport.png";

        /// <summary>
        /// The fourth base argument "Client" is the same in every class here; changing it in one
        /// constructor affects only that image.
        /// </summary>
        public ImportExportExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Same pattern, for the remove view icon.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class RemoveViewIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "RemoveViewIcon.png";

        public RemoveViewIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }


    /// <summary>
    /// Same pattern, for the security image.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class SecurityExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "Security.png";

        public SecurityExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// Same pattern, for the trash view icon.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class TrashViewIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "TrashViewIcon.png";

        public TrashViewIconExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// First of a group of classes whose file names share the NetworkSwitch prefix; each member
    /// differs only in its suffix.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "NetworkSwitch.png";

        public NetworkSwitchExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// NetworkSwitch variant; only the file name suffix differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchDisconnectedExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "NetworkSwitchDisconnected.png";

        public NetworkSwitchDisconnectedExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// NetworkSwitch variant; only the file name suffix differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchMaintenanceExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "NetworkSwitchMaintenance.png";

        public NetworkSwitchMaintenanceExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// NetworkSwitch variant; only the file name suffix differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchNoContactWithServerExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "NetworkSwitchNoContactWithServer.png";

        public NetworkSwitchNoContactWithServerExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// NetworkSwitch variant; only the file name suffix differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchWhiteExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "NetworkSwitchWhite.png";

        public NetworkSwitchWhiteExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }

    /// <summary>
    /// NetworkSwitch variant; only the file name suffix differs.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Same type.")]
    public class NetworkSwitchWrongTimeExtension : ThemeImageExtension
    {
        /// <summary>
        /// File names are matched as written, so the spelling and case here must agree with the
        /// image names the theme provides.
        /// </summary>
        public static readonly string ImageFileName = "NetworkSwitchWrongTime.png";

        public NetworkSwitchWrongTimeExtension()
            : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client")
        {
        }
    }
}

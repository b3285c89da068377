/*
 * Defines one small ThemeImageExtension subclass per image, and the classes differ only in the
 * image file name each carries. Every class exposes its name as a public static readonly
 * ImageFileName. Its parameterless constructor takes an IThemeService and an IThemeImageCache from
 * the static ServiceResolver and passes both to the base constructor, together with that name and
 * the literal "Client". None of the classes keeps state of its own, so whatever lookup or caching
 * happens is left to the base and to the resolved services. Resolution happens at construction, so
 * the resolver must be able to supply both services before any of these types is created.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.DependencyInjection;
using Telvonex.Themes;
using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// The attribute tells StyleCop not to report SA1402, the rule against putting more than one
    /// class in a file. SuppressMessageAttribute is conditional on the CODE_ANALYSIS symbol, so it
    /// only affects analysis and changes nothing at run time.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddDevicesExtension : ThemeImageExtension
    {
        /// <summary>
        /// This field is static readonly rather than const, so it is read from this type at run
        /// time instead of being copied into the code that refers to it. Callers can get the file
        /// name without creating an instance, which also avoids the service lookups the constructor
        /// makes. A static field can be used inside the base(...) call, where instance members are
        /// not yet accessible.
        /// </summary>
        public static readonly string ImageFileName = "Add-devices.png";

        /// <summary>
        /// C# evaluates arguments left to right, so IThemeService is resolved before
        /// IThemeImageCache; if the first Resolve throws, the second never runs. Every new instance
        /// calls Resolve again, because nothing is cached in a static here. The constructor takes
        /// no parameters, so a caller such as a test cannot pass the services in and has to
        /// register them with ServiceResolver instead.
        /// </summary>
        public AddDevicesExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    /// <summary>
    /// The classes are kept in case-insensitive order of their image file names. Adding a new class
    /// in its sorted place makes a duplicate file name easy to spot, and no two of the 45 classes
    /// here share one.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddBookmarkMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The base receives this string exactly as written. Nothing in the class changes its case,
        /// strips the .png suffix or adds a folder, so whatever the base does with the name starts
        /// from this literal.
        /// </summary>
        public static readonly string ImageFileName = "AddBookmarkMenuItem.png";

        /// <summary>
        /// The fourth argument is the same literal "Client" in every class of this file, so only
        /// the file name distinguishes one instance's request from another's.
        /// </summary>
        public AddBookmarkMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddCameraViewMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddCameraViewMenuItem.png";

        public AddCameraViewMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddDeviceFromAddressMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// This file name uses the singular "Device", while the next class uses "Devices". One
        /// letter is enough to select a different image, so any edit to these literals has to be
        /// exact.
        /// </summary>
        public static readonly string ImageFileName = "AddDeviceFromAddressMenuItem.png";

        public AddDeviceFromAddressMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddDevicesFromRangeMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// "AddDevicesFromRangeMenuItem.png" and "AddDevicesMenuItem.png" below differ only in
        /// their middle segment. Each is a separate image with its own class.
        /// </summary>
        public static readonly string ImageFileName = "AddDevicesFromRangeMenuItem.png";

        public AddDevicesFromRangeMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddDevicesMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// This name is separate from "Add-devices.png" held by AddDevicesExtension at the top of
        /// the file. Both classes exist side by side, and choosing one or the other selects a
        /// different file.
        /// </summary>
        public static readonly string ImageFileName = "AddDevicesMenuItem.png";

        public AddDevicesMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddGroupMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddGroupMenuItem.png";

        public AddGroupMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddMapViewMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddMapViewMenuItem.png";

        public AddMapViewMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddSequenceMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddSequenceMenuItem.png";

        public AddSequenceMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddSplitMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddSplitMenuItem.png";

        public AddSplitMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AddWebPageMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AddWebPageMenuItem.png";

        public AddWebPageMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AlarmProcedureMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AlarmProcedureMenuItem.png";

        public AlarmProcedureMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    /// <summary>
    /// The class name comes from the file name by dropping the .png suffix, removing the hyphens,
    /// capitalising each segment and appending Extension. For example, "Arrow-down-simple.png"
    /// gives Arrow, Down and Simple, which becomes ArrowDownSimpleExtension. PascalCase names such
    /// as "CameraSearch.png" only lose the suffix and gain Extension.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ArrowDownSimpleExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "Arrow-down-simple.png";

        public ArrowDownSimpleExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ArrowLeftYellowExtension : ThemeImageExtension
    {
        /// <summary>
        /// The left and right yellow arrows are separate files with separate classes. Nothing here
        /// mirrors one image to produce the other, so a change to one arrow does not carry over to
        /// the other.
        /// </summary>
        public static readonly string ImageFileName = "Arrow-left-yellow.png";

        public ArrowLeftYellowExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ArrowRightYellowExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "Arrow-right-yellow.png";

        public ArrowRightYellowExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ArrowUpSimpleExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "Arrow-up-simple.png";

        public ArrowUpSimpleExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AssignIpAddressMenuItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// The assign-IP-address action has two images, this menu-item one and the tool-bar icon in
        /// the next class. Each instance of either class resolves its own services on construction.
        /// </summary>
        public static readonly string ImageFileName = "AssignIpAddressMenuItem.png";

        public AssignIpAddressMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class AssignIpAddressToolBarIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "AssignIpAddressToolBarIcon.png";

        public AssignIpAddressToolBarIconExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class BookmarksFlyoutIconExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "BookmarksFlyoutIcon.png";

        public BookmarksFlyoutIconExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraDisabledExtension : ThemeImageExtension
    {
        /// <summary>
        /// State variants of the same device are separate types: Camera-disabled, Camera,
        /// CameraDisconnected and CameraMaintenance. Code that shows a state picks an image by
        /// choosing which class to create, not by passing a state value.
        /// </summary>
        public static readonly string ImageFileName = "Camera-disabled.png";

        public CameraDisabledExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraExtension : ThemeImageExtension
    {
        /// <summary>
        /// "Camera.png" sorts after "Camera-disabled.png" because the hyphen comes before the full
        /// stop in character order. That is why the plain camera class appears second in this
        /// group.
        /// </summary>
        public static readonly string ImageFileName = "Camera.png";

        public CameraExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraDisconnectedExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraDisconnected.png";

        public CameraDisconnectedExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraErrorMapItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraErrorMapItem.png";

        public CameraErrorMapItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraMaintenanceExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraMaintenance.png";

        public CameraMaintenanceExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraMapItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraMapItem.png";

        public CameraMapItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraSearchExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraSearch.png";

        public CameraSearchExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CameraSelectedExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CameraSelected.png";

        /// <summary>
        /// The Selected variants, here and for ClosedFolder further down, are separate images
        /// rather than a styling of the unselected one. Changing one file leaves its partner
        /// untouched.
        /// </summary>
        public CameraSelectedExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CancelMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CancelMenuItem.png";

        public CancelMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class CheckMarkMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "CheckMarkMenuItem.png";

        public CheckMarkMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ClearMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "ClearMenuItem.png";

        public ClearMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ClosedFolderExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "ClosedFolder.png";

        public ClosedFolderExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ClosedFolderSelectedExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "ClosedFolderSelected.png";

        public ClosedFolderSelectedExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ConfigurationWorkspaceExtension : ThemeImageExtension
    {
        /// <summary>
        /// "ConfigurationWorkspace.png" comes before "ConfigWorkspaceBackground.png" only in a
        /// case-insensitive order. Comparing "u" with "W" as "u" and "w" puts "u" first, whereas an
        /// ordinal comparison would place "W" first.
        /// </summary>
        public static readonly string ImageFileName = "ConfigurationWorkspace.png";

        public ConfigurationWorkspaceExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class ConfigWorkspaceBackgroundExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "ConfigWorkspaceBackground.png";

        public ConfigWorkspaceBackgroundExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "Decoder.png";

        /// <summary>
        /// The base call reads ImageFileName, a static field of this same class. C# initialises
        /// that field before its first access, so the name is set by the time the base constructor
        /// receives it.
        /// </summary>
        public DecoderExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderDisconnectedExtension : ThemeImageExtension
    {
        /// <summary>
        /// The decoder states are each their own class, just as the camera states are above:
        /// Disconnected, Maintenance, NoContactWithServer and WrongTime. Adding a new state means
        /// adding a new class with its own file name.
        /// </summary>
        public static readonly string ImageFileName = "DecoderDisconnected.png";

        public DecoderDisconnectedExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderMaintenanceExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DecoderMaintenance.png";

        public DecoderMaintenanceExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderNoContactWithServerExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DecoderNoContactWithServer.png";

        public DecoderNoContactWithServerExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderWhiteExtension : ThemeImageExtension
    {
        /// <summary>
        /// "DecoderWhite.png" is a colour variant kept apart from the plain "Decoder.png". Both go
        /// through the same constructor path and differ only in this string.
        /// </summary>
        public static readonly string ImageFileName = "DecoderWhite.png";

        public DecoderWhiteExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DecoderWrongTimeExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DecoderWrongTime.png";

        public DecoderWrongTimeExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DeleteMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DeleteMenuItem.png";

        public DeleteMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DeviceErrorMapItemExtension : ThemeImageExtension
    {
        /// <summary>
        /// Map-item images come in normal and error forms for both devices and cameras, and every
        /// form has its own file name.
        /// </summary>
        public static readonly string ImageFileName = "DeviceErrorMapItem.png";

        public DeviceErrorMapItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class DeviceMapItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "DeviceMapItem.png";

        public DeviceMapItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EditBookmarkMenuItemExtension : ThemeImageExtension
    {
        public static readonly string ImageFileName = "EditBookmarkMenuItem.png";

        public EditBookmarkMenuItemExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Same type.")]
    public class EmptyImageExtension : ThemeImageExtension
    {
        /// <summary>
        /// The empty image is handled exactly like the others. It is a named file passed to the
        /// base, not a null or empty string, so callers treat it the same way as any other theme
        /// image.
        /// </summary>
        public static readonly string ImageFileName = "EmptyImage.png";

        /// <summary>
        /// New images follow the same pattern as this last class. Each one needs the attribute, a
        /// unique ImageFileName, and the same base call passing both resolved services, that name
        /// and "Client", in that order.
        /// </summary>
        public EmptyImageExtension() : base(ServiceResolver.Resolve<IThemeService>(), ServiceResolver.Resolve<Telvonex.Themes.ThemeImage.IThemeImageCache>(), ImageFileName, "Client") {}
    }

}

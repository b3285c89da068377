using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

using Telvonex.Themes.ThemeImage;

namespace Client.Themes
{
    /// <summary>
    /// Constant hold for theme images
    /// </summary>
    public class ThemeImageConstants : IThemeImageConstants
    {
        /// <summary>
        /// The key frame image.
        /// </summary>
        public ImageSource KeyFrameImage
        {
            get
            {
                return KeyFrameIcon;
            }
        }

        /// <summary>
        /// The selected key frame image.
        /// </summary>
        public ImageSource SelectedKeyFrameImage
        {
            get
            {
                return SelectedKeyFrameIcon;
            }
        }

        /// <summary>
        /// Returns the shared search-result image from the static accessor below.
        /// </summary>
        public ImageSource SearchResultImage
        {
            get { return SearchResult; }
        }

        /// <summary>
        /// Gets the bookmark mark
        /// </summary>
        public static ImageSource AcsBookmarkMark
        {
            get
            {
                // Each image is looked up by file name in the theme image cache; the name must
                // match the one used by the matching markup extension.
                return ThemeImageCache.GetImage("AcsBookmarkMark.png");
            }
        }

        /// <summary>
        /// Gets the expired certificate image.
        /// </summary>
        public static ImageSource CertificateExpired
        {
            get { return ThemeImageCache.GetImage(CertificateExpiredExtension.ImageFileName); }
        }

        /// <summary>
        /// Gets the warning image (a certificate about to expire).
        /// </summary>
        public static ImageSource Warning
        {
            get { return ThemeImageCache.GetImage("Warning.png"); }
        }

        /// <summary>
        /// Gets the key frame icon image.
        /// </summary>
        public static ImageSource KeyFrameIcon
        {
            get
            {
                return ThemeImageCache.GetImage("KeyFrameIcon.png");
            }
        }

        /// <summary>
        /// Gets Log on background image.
        /// </summary>
        public static ImageSource LogOnBackground
        {
            get
            {
                return ThemeImageCache.GetImage("LogOnBackground.png");
            }
        }

        /// <summary>
        /// The import page's title image (camera setup wizard).
        /// </summary>
        public static ImageSource Import
        {
            get
            {
                return ThemeImageCache.GetImage("Import.png");
            }
        }

        /// <summary>
        /// Search result background
        /// </summary>
        public static ImageSource SearchResult
        {
            get
            {
                return ThemeImageCache.GetImage("SearchResult.png");
            }
        }

        /// <summary>
        /// Gets the selected key frame icon.
        /// </summary>
        public static ImageSource SelectedKeyFrameIcon
        {
            get
            {
                return ThemeImageCache.GetImage("SelectedKeyFrameIcon.png");
            }
        }

        /// <summary>
        /// Gets the settings icon.
        /// </summary>
        public static ImageSource Settings
        {
            get
            {
                // This is the only image here that is an .ico file rather than a .png.
                return ThemeImageCache.GetImage("Settings.ico");
            }
        }

        // The images of the view menus, the empty image and the configuration workspace image, by their extensions' file names.
        public static ImageSource AddSplitMenuItem => ThemeImageCache.GetImage(AddSplitMenuItemExtension.ImageFileName);
        public static ImageSource AddSequenceMenuItem => ThemeImageCache.GetImage(AddSequenceMenuItemExtension.ImageFileName);
        public static ImageSource AddCameraViewMenuItem => ThemeImageCache.GetImage(AddCameraViewMenuItemExtension.ImageFileName);
        public static ImageSource AddMapViewMenuItem => ThemeImageCache.GetImage(AddMapViewMenuItemExtension.ImageFileName);
        public static ImageSource AddWebPageMenuItem => ThemeImageCache.GetImage(AddWebPageMenuItemExtension.ImageFileName);
        public static ImageSource AddGroupMenuItem => ThemeImageCache.GetImage(AddGroupMenuItemExtension.ImageFileName);
        public static ImageSource EmptyImage => ThemeImageCache.GetImage(EmptyImageExtension.ImageFileName);
        public static ImageSource ConfigurationWorkspace => ThemeImageCache.GetImage(ConfigurationWorkspaceExtension.ImageFileName);

        // The user and user group images of the user permission lists (IdentityToImageConverter).
        public static ImageSource User => ThemeImageCache.GetImage("User.png");
        public static ImageSource UserGroup => ThemeImageCache.GetImage("UserGroup.png");
    }
}

using Telvonex.UI.Mvvm;

namespace Client.Themes
{
    /// <summary>
    ///     Base class for themes.
    /// </summary>
    public abstract class ThemeBase : Notifier, IThemeBase
    {
        /// <summary>
        ///     The resource key.
        /// </summary>
        public abstract string ThemeResources { get; }

        /// <summary>
        ///     The registry key for this theme.
        /// </summary>
        public abstract string RegistryKey { get; }

        /// <summary>
        ///     The theme display name.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        ///     The theme icon template.
        /// </summary>
        public abstract string IconTemplate { get; }

        /// <summary>
        ///     The application theme order.
        /// </summary>
        public abstract ThemeOrder Order { get; }
    }
}

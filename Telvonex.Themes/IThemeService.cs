using System;
using System.Collections.Generic;

namespace Telvonex.Themes
{
    /// <summary>
    /// The application's themes by name and the one in use; ThemeChanged tells when it changes.
    /// </summary>
    public interface IThemeService
    {
        event EventHandler ThemeChanged;

        IReadOnlyList<string> Themes { get; }

        /// <summary>
        /// Only a theme given to Init can be set.
        /// </summary>
        string CurrentTheme { get; set; }

        bool IsLightThemeUsed { get; }

        void Init(IList<string> themes);

        /// <summary>
        /// Moves to the next theme, after the last back to the first.
        /// </summary>
        void SwitchTheme();
    }
}

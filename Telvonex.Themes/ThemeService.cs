using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Themes.ThemeImage;

namespace Telvonex.Themes
{
    /// <summary>
    /// One instance: the program makes it at start with the client's image cache (Func factory), and the windows that
    /// ask for the theme service later get that one.
    /// </summary>
    [SingleInstance]
    public class ThemeService : IThemeService
    {
        private readonly IThemeImageCache themeImageCache;

        private List<string> themes = new List<string>();

        private string currentTheme;

        public ThemeService(IThemeImageCache themeImageCache)
        {
            this.themeImageCache = themeImageCache;
        }

        public event EventHandler ThemeChanged;

        public IReadOnlyList<string> Themes => this.themes;

        public string CurrentTheme
        {
            get => this.currentTheme;
            set
            {
                if (!this.themes.Contains(value))
                {
                    throw new ArgumentException($"Unknown theme '{value}'.", nameof(value));
                }

                if (value == this.currentTheme)
                {
                    return;
                }

                // Images of the old theme must not be handed out for the new one.
                this.currentTheme = value;
                this.themeImageCache.Clear();
                this.ThemeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLightThemeUsed => this.currentTheme != null && this.currentTheme.IndexOf("Light", StringComparison.OrdinalIgnoreCase) >= 0;

        public void Init(IList<string> themes)
        {
            this.themes = themes.Distinct().ToList();
        }

        public void SwitchTheme()
        {
            if (this.themes.Count == 0)
            {
                return;
            }

            var index = this.themes.IndexOf(this.currentTheme);
            this.CurrentTheme = this.themes[(index + 1) % this.themes.Count];
        }
    }
}

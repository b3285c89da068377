using System.Collections.ObjectModel;
using System.ComponentModel;
using ServiceControl.Themes;
using Telvonex.UI.Components;
using Xunit;

namespace ServiceControl.Tests
{
    /// <summary>
    /// The system report tool's theme argument: a service control that never ran InitTheme (070) has no selected
    /// theme, which counts as light.
    /// </summary>
    public class ThemeServiceTests
    {
        [Fact]
        public void No_selected_theme_counts_as_light()
        {
            var themeService = new ThemeService(new NoThemeSelected(), null);

            Assert.True(themeService.IsLightThemeUsed());
        }

        private sealed class NoThemeSelected : IThemeSelectorService
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }

            public ObservableCollection<Theme> Themes { get; } = new ObservableCollection<Theme>();

            public Theme SelectedTheme { get; set; }

            public void Initialize(string extendedThemesFolderPath = null)
            {
            }
        }
    }
}

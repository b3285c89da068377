using Telvonex.UI.Components;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Globalization;


namespace Client.Themes.StyleKeys.Styles
{
    /// <summary>
    /// A design time only style to help when creating and editing xaml documents. Setting this class as a style to a FrameworkElement (UserControl, Grid etc)
    /// will give this FrameworkElement access to the defined colors and Styles.
    /// 
    /// This approach has some drawbacks. For example some styles may require that the FrameworkElements parents is a
    /// specific element type which they are not during design time. This may for example result in invalid properties on the basedOn
    /// attribute. 
    /// 
    /// Example: 
    ///     <Style d:Style="{StaticResource DesignTimeOnlyStyle}" TargetType="{x:Type viewModels:AutoUnlockingCameraViewModel}">
    ///         <setter Property="String" Value="somestring"/>
    ///
    /// To leverage the style it needs to be used together with the d:Style and d:DataContext properties as exampleified above.
    /// Styles and Brushes that inherits from another style needs to inherit from another DesignTimeOnlyStyle to work at runtime
    /// while still working during design time.
    /// </summary>
    public class DesignTimeOnlyStyle : Style
    {
        private const string ThemesDirectoryFullPathFormat = @"pack://application:,,,/Client;component/Themes/{0}.xaml";
        private const string ThemesDirectoryPathFormat = @"pack://application:,,,/Client;component/Themes/";        
        private const string YellowLightBrushDirectoryFullPath = @"pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Light.xaml";
        private const string YellowDarkBrushDirectoryFullPath = @"pack://application:,,,/Telvonex.UI.Components;component/Private/Brushes/Dark.xaml";

        private readonly ThemeSelectorService themeSelectorService;

        /// <summary>
        /// Constructing this style replaces the Source of Application.Current.Resources. Every
        /// element resolving from the application dictionary sees the YellowLight theme afterwards.
        /// </summary>
        public DesignTimeOnlyStyle() : base()
        {
            TargetType = typeof(FrameworkElement);

            themeSelectorService = new ThemeSelectorService();
            themeSelectorService.Initialize(ThemesDirectoryPathFormat);
            // These names must match the name SetTheme searches for, otherwise SelectedTheme
            // becomes null.
            themeSelectorService.Themes.Add(new Theme("YellowDark", new Uri(YellowDarkBrushDirectoryFullPath)));
            themeSelectorService.Themes.Add(new Theme("YellowLight", new Uri(YellowLightBrushDirectoryFullPath)));

            // Must run before the setters are added, because AddSetter resolves brushes from the
            // dictionary that SetTheme loads.
            SetTheme("YellowLight");

            SetBackgroundAndForegroundResources();
        }

        private void SetBackgroundAndForegroundResources()
        {
            AddSetter(Panel.BackgroundProperty, AcsBrushKeys.DefaultBackground);
            AddSetter(TextBlock.ForegroundProperty, AcsBrushKeys.DefaultForeground);
        }

        private void AddSetter(DependencyProperty property, string resourceKey)
        {
            // The resource is resolved once, here. The setter holds the brush object rather than
            // the key, so a later theme switch does not update it. FindResource throws when the
            // key is missing.
            var foreground = System.Windows.Application.Current.FindResource(resourceKey);
            var setter = new Setter(property, foreground);
            Setters.Add(setter);
        }

        private void SetTheme(string theme)
        {
            var fullThemePath = string.Format(CultureInfo.InvariantCulture, ThemesDirectoryFullPathFormat, theme);
            // Assigning Source reloads the application dictionary from this pack URI.
            System.Windows.Application.Current.Resources.Source = new Uri(fullThemePath);

            // FirstOrDefault yields null when no registered theme has this name.
            themeSelectorService.SelectedTheme = themeSelectorService.Themes.FirstOrDefault(t => t.Name == theme);
        }
    }
}

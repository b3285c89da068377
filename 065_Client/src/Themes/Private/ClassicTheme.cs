/*
 * Supplies the fixed settings for the classic theme: its icon template, sort order, resource and
 * registry keys, display name and help dialog resource.
 */
using Client.Themes.Svg;

namespace Client.Themes.Private
{
    internal class ClassicTheme : ThemeBase
    {
        public override string IconTemplate => ConstantIconKeys.TelvonexClassicThemeIconTemplate;
        public override ThemeOrder Order => ThemeOrder.Classic;
        public override string ThemeResources { get; } = "Telvonex.Classic";
        public override string RegKey { get; } = "Classic";
        public override string Name { get; } = Properties.Resources.ClassicTheme_Name;

        /// <summary>
        /// This is a WPF pack URI to a XAML resource compiled into another assembly.
        /// </summary>
        public override string HelpDialog { get; } =
            "pack://application:,,,/Telvonex.UI;component/Themes/Telvonex.Classic.xaml";
    }
}

using System;
using System.Windows.Media;

namespace Telvonex.Themes.ThemeImage
{
    /// <summary>
    /// Themed images loaded once and shared by every control showing them.
    /// </summary>
    public interface IThemeImageCache
    {
        string Name { get; }

        ImageSource GetImage(Uri imageUri);

        void Clear();
    }
}

/*
 * Looks up a cached ImageSource by its string key.
 */
using System.Windows.Media;

namespace Client.Themes;

public interface IThemeImageCache
{
    ImageSource GetCachedImage(string imageKey);
}

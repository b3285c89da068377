/*
 * Try-pattern conversion of a web page icon into XAML markup text.
 */
namespace Client.Common.Cache.WebPagePlugins
{
  using Client.Common.Cache.WebPagePlugins.Data;

  public interface ISvgIconConverter
  {
    bool TryConvertToXaml(WebPageIcon webPageIcon, out string xamlIcon);
  }
}

/*
 * Immutable icon data for a web page: SVG markup, a placeholder colour and a flag for using the
 * default icon.
 */
namespace Client.Common.Cache.WebPagePlugins.Data
{
    public class WebPageIcon
    {
        public WebPageIcon(
            string svgData,
            string placeHolderColor,
            bool useDefault)
        {
            SvgData = svgData;
            PlaceHolderColor = placeHolderColor;
            UseDefault = useDefault;
        }

        public string SvgData { get; }
        public string PlaceHolderColor { get; }
        public bool UseDefault { get; }
    }
}

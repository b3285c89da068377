/*
 * Holds a web page icon as SVG text, a placeholder colour and a flag for the default icon. With
 * returns a copy in which each argument resolves through Or against the current value.
 */
using System.Runtime.CompilerServices;
using Telvonex.Core;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class WebPageIconDto
    {
        public WebPageIconDto(string svgData, string placeHolderColor, bool useDefault)
        {
            SvgData = svgData;
            PlaceHolderColor = placeHolderColor;
            UseDefault = useDefault;
        }

        public string SvgData { get; }
        public string PlaceHolderColor { get; }
        public bool UseDefault { get; }

        public WebPageIconDto With(
            With<string> svgData = default,
            With<string> placeHolderColor = default,
            With<bool> useDefault = default)
        {
            return new(
                svgData.Or(SvgData),
                placeHolderColor.Or(PlaceHolderColor),
                useDefault.Or(UseDefault));
        }

        public override string ToString()
        {
            // SvgData is printed in full, so this text grows with the size of the SVG markup.
            return I($"{nameof(SvgData)}: {SvgData}, {nameof(PlaceHolderColor)}: {PlaceHolderColor}, {nameof(UseDefault)}: {UseDefault}");
        }
    }
}

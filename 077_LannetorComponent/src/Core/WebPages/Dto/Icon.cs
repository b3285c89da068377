/*
 * Icon JSON for a web page: SVG data is read through SvgWrapper.ReadSvg("AamIcon") for each new
 * instance, with a black placeholder colour.
 */
using System.Text.Json.Serialization;
using Lannetor.Component.Shared;

namespace Lannetor.Component.Core.WebPages.Dto;
public class Icon
{
    [JsonPropertyName("svgData")] public string SvgData { get; set; } = SvgWrapper.ReadSvg("AamIcon");

    [JsonPropertyName("PlaceHolderColor")] public string PlaceHolderColor { get; set; } = "black";
}

/*
 * A map view's name, privileges, image data as a string with its MIME type, and its layout items.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class MapParametersDto
    {
        public string Name { get; set; }
        public List<string> Privileges { get; set; }
        public string ImageData { get; set; }
        public string ImageMimeType { get; set; }
        public IList<LayoutItemDto> LayoutItems { get; set; }
    }
}

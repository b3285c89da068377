using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.SiteDesigner
{
    /// <summary>
    /// A floor plan map of a Site Designer project: its image (inline data or a link), the image's size, the
    /// geographic bounds of the image and the items placed on it.
    /// </summary>
    [DataContract]
    public class SiteDesignerMapDto
    {
        public SiteDesignerMapDto(
            string name,
            string image,
            Uri imageUrl,
            int width,
            int height,
            double topLeftLatitude,
            double topLeftLongitude,
            double bottomRightLatitude,
            double bottomRightLongitude,
            IEnumerable<SiteDesignerMapItemDto> mapItems)
        {
            Name = name;
            Image = image;
            ImageUrl = imageUrl;
            Width = width;
            Height = height;
            TopLeftLatitude = topLeftLatitude;
            TopLeftLongitude = topLeftLongitude;
            BottomRightLatitude = bottomRightLatitude;
            BottomRightLongitude = bottomRightLongitude;
            MapItems = mapItems;
        }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// The image data, base64 encoded; empty when the image is given by <see cref="ImageUrl"/>.
        /// </summary>
        [DataMember]
        public string Image { get; private set; }

        [DataMember]
        public Uri ImageUrl { get; private set; }

        [DataMember]
        public int Width { get; private set; }

        [DataMember]
        public int Height { get; private set; }

        [DataMember]
        public double TopLeftLatitude { get; private set; }

        [DataMember]
        public double TopLeftLongitude { get; private set; }

        [DataMember]
        public double BottomRightLatitude { get; private set; }

        [DataMember]
        public double BottomRightLongitude { get; private set; }

        [DataMember]
        public IEnumerable<SiteDesignerMapItemDto> MapItems { get; private set; }
    }
}

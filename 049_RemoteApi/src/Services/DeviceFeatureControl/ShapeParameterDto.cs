/*
 * A shape parameter holding a shape type and its points as System.Drawing.Point, which uses
 * integer coordinates; the point list starts empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [DataContract]
    public class ShapeParameterDto : ParameterBaseDto
    {
        public ShapeParameterDto()
        {
            Coordinates = new List<Point>();
        }

        [DataMember]
        public ShapeTypeDto ShapeTypeDto { get; set; }

        [DataMember]
        public IList<Point> Coordinates { get; set; }
    }
}

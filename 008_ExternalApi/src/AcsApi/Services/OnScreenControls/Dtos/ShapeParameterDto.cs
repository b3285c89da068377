/*
 * Shape parameter tagged Shape, holding a shape type and a list of (x, y) number pairs.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class ShapeParameterDto : ParameterBaseDto
    {
        /// <summary>
        /// The base receives each pair converted to a CoordinateDto, Item1 first and Item2 second,
        /// so (1.5, 2.0) becomes new CoordinateDto(1.5, 2.0); a null list passes null through,
        /// while this class keeps the original tuple list.
        /// </summary>
        public ShapeParameterDto(
            string parameterName,
            string niceName,
            string defaultValue,
            string jsonKey,
            string jsonValue,
            JsonVariableFormatDto jsonVariableFormat,
            ShapeTypeDto shapeTypeDto,
            IList<Tuple<double,double>> coordinates )
            : base(ParameterTypeDto.Shape, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat, shapeTypeDto: shapeTypeDto, coordinates: coordinates?.Select(point => new CoordinateDto(point.Item1, point.Item2)).ToList())
        {
            ShapeTypeDto = shapeTypeDto;
            Coordinates = coordinates;
        }

        [DataMember]
        public ShapeTypeDto ShapeTypeDto { get; }

        [DataMember]
        public IList<Tuple<double, double>> Coordinates { get; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using ExternalApi.AcsApi.Services.OnScreenControls.Dtos;
using Xunit;

namespace AcsService.Tests
{
    /// <summary>
    /// The External API's on-screen control parameters, read through the base type as a feature's parameter list holds them.
    /// </summary>
    public class OnScreenControlParameterTests
    {
        [Fact]
        public void ParametersReadThroughTheBaseTypeKeepTheirValues()
        {
            var options = new Dictionary<string, string> { { "on", "On" }, { "off", "Off" } };
            ParameterBaseDto multiOptions = new MultiOptionsParameterDto("ir", "IR light", "off", "ir", "", JsonVariableFormatDto.String, "on", options);
            ParameterBaseDto text = new StringParameterDto("name", "Name", "", "name", "", JsonVariableFormatDto.String, "Entrance");
            ParameterBaseDto range = new RangeParameterDto("zoom", "Zoom", "1", "zoom", "", JsonVariableFormatDto.Integer, UnitTypeDto.Integer, 0, 10, 2, 4);
            ParameterBaseDto shape = new ShapeParameterDto("area", "Area", "", "area", "", JsonVariableFormatDto.String, ShapeTypeDto.Polygon,
                new List<Tuple<double, double>> { Tuple.Create(0.5, 0.25) });

            Assert.Equal(("on", options), (multiOptions.SelectedStringValue, multiOptions.ValueNiceNames));
            Assert.Equal("Entrance", text.SelectedStringValue);
            Assert.Equal((4.0, UnitTypeDto.Integer, 0.0, 10.0, 2.0), (range.SelectedDoubleValue, range.Unit, range.Min, range.Max, range.Step));
            Assert.Equal((ShapeTypeDto.Polygon, 0.5, 0.25), (shape.ShapeTypeDto, shape.Coordinates.Single().Item1, shape.Coordinates.Single().Item2));
        }
    }
}

using System.Collections.Generic;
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
        public void MultiOptionsParameterReadThroughTheBaseTypeKeepsItsOptionsAndChoice()
        {
            var options = new Dictionary<string, string> { { "on", "On" }, { "off", "Off" } };
            ParameterBaseDto parameter = new MultiOptionsParameterDto("ir", "IR light", "off", "ir", "", JsonVariableFormatDto.String, "on", options);

            Assert.Equal(("on", options), (parameter.SelectedStringValue, parameter.ValueNiceNames));
        }
    }
}

using System;
using System.Collections.Generic;
using Telvonex.Remoting.Common;
using WindowsClientApi.Common;
using WindowsClientApi.Common.NodeManagement.Dtos;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.DeviceFeatureControl;
using WindowsClientApi.Streaming.MediaStreaming;
using Xunit;

namespace Telvonex.Remoting.Tests
{
    /// <summary>
    /// Contract DTOs cross the remoting as data-contract XML (as <see cref="Data"/> carries server events).
    /// </summary>
    public class DataContractDtoTests
    {
        [Fact]
        public void NodeAddedEventKeepsItsNode()
        {
            var nodeId = Guid.NewGuid();
            var sent = new NodeAddedDto("10.0.0.5", NodeStatusDto.Ok, new HashSet<NodeRoleDto> { NodeRoleDto.DeviceServer }, new NodeIdDto(nodeId));

            var received = new Data(sent).As<NodeAddedDto>();

            Assert.Equal(("10.0.0.5", NodeStatusDto.Ok, nodeId), (received.Address, received.NodeStatusDto, received.NodeIdDto.Id));
            Assert.Equal(NodeRoleDto.DeviceServer, Assert.Single(received.NodeRoles));
        }

        [Fact]
        public void PreparedAudioTransmitStreamKeepsConnectionAndKey()
        {
            var sent = new PreparedAudioTransmitStreamResultDto(Guid.NewGuid(), new EncryptionKeyDto(new byte[] { 1, 2 }, new byte[] { 3 }));

            var received = new Data(sent).As<PreparedAudioTransmitStreamResultDto>();

            Assert.Equal(sent.ConnectionId, received.ConnectionId);
            Assert.Equal(new byte[] { 1, 2 }, received.EncryptionKey.Key);
            Assert.Equal(new byte[] { 3 }, received.EncryptionKey.Nonce);
        }

        [Fact]
        public void AddAuxDeviceResultKeepsDevicesAndDefaultPasswordFlag()
        {
            var sent = new AddAuxDeviceResultDto(DeviceOperationResult.Ok, new EntityDto(7, 2), new EntityDto(8, 1), null, "Speaker", default(ApiModeDto), "00408C", "C1310", "Telvonex", true);

            var received = new Data(sent).As<AddAuxDeviceResultDto>();

            Assert.Equal((7, 2, 8, "Speaker", true), (received.Device.Id, received.Device.Version, received.AuxDevice.Id, received.Name, received.HasDefaultPassword));
        }

        [Fact]
        public void DeviceFeatureKeepsItsTextParameter()
        {
            var sent = new FeatureDto { Name = "Overlay text" };
            sent.Parameters.Add(new StringParameterDto { ParameterName = "text", SelectedValue = "Entrance" });

            var received = new Data(sent).As<FeatureDto>();

            Assert.Equal("Entrance", Assert.IsType<StringParameterDto>(Assert.Single(received.Parameters)).SelectedValue);
        }
    }
}

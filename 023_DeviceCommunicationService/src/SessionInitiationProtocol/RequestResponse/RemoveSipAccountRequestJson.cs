using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
}

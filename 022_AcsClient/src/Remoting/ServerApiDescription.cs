/*
 * Treats a type as a recognized server facade only when Reflect finds the WCF
 * ServiceContractAttribute on it; nothing else about the type is checked.
 */
namespace AcsClient.Remoting
{
    using Telvonex.ClientCommunication.Connection;
    using System;
    using CA.Core.Reflection;
    using System.ServiceModel;

    public class ServerApiDescription : IServerApiDescription
    {
        public bool IsRecognizedFacade(Type type)
        {
            return Reflect.HasAttribute(type, typeof(ServiceContractAttribute));
        }
    }
}

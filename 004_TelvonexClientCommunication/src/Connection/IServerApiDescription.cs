using System;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// Tells which types are server facades (the program supplies it, e.g. AcsClient's ServerApiDescription)
    /// </summary>
    public interface IServerApiDescription
    {
        bool IsRecognizedFacade(Type type);
    }
}

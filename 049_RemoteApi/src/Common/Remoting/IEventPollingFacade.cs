/*
 * WCF session contract using the Begin/End asynchronous pattern. BeginWaitForServerEvents takes a
 * wait duration, and the paired EndWaitForServerEvents returns the serialized events for that
 * call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using WindowsClientApi.Common.RemoteEvents;

namespace WindowsClientApi.Common.Remoting
{
    [Acm]
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IEventPollingFacade
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginWaitForServerEvents(TimeSpan duration, AsyncCallback callback, object asyncState);

        IList<SerializedEventDto> EndWaitForServerEvents(IAsyncResult asyncResult);
    }
}

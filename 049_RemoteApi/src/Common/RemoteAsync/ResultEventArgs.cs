using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Event returned from the client to the server as a result of a asynchronous task.
    /// </summary>
    [DataContract]
    public class ResultEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="result">Result which the client had on the asynchronous task request.</param>
        public ResultEventArgs(object result)
        {
            // The result is typed as object, so its runtime type must be known to the serializer
            // or sending fails.
            Result = result;
        }

        /// <summary>
        /// Null for the exception and canceled outcomes of TaskResultEventArgs.
        /// </summary>
        [DataMember]
        public object Result { get; private set; }
    }
}

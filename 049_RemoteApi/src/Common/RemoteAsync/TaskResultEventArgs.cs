using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Event returned from the client to the server with the result of a asynchronous task.
    /// </summary>
    [DataContract]
    public class TaskResultEventArgs : ResultEventArgs
    {
        /// <summary>
        /// Private so that only the three factories can create an instance, and each fills exactly
        /// one outcome.
        /// </summary>
        private TaskResultEventArgs(Guid taskId, object result, string exceptionName, byte[] serializedException, bool isCanceled)
            : base(result)
        {
            TaskId = taskId;
            ExceptionName = exceptionName;
            SerializedException = serializedException;
            IsCanceled = isCanceled;
        }

        /// <summary>
        /// Id of the task which this callback relates to.
        /// </summary>
        [DataMember]
        public Guid TaskId { get; private set; }

        /// <summary>
        /// Not null only for the exception outcome.
        /// </summary>
        [DataMember]
        public string ExceptionName { get; private set; }

        /// <summary>
        /// Raw exception bytes as produced by the sender; this type does not read them.
        /// </summary>
        [DataMember]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays",
            Justification = "Need this to be a byte array and a property")]
        public byte[] SerializedException { get; private set; }

        /// <summary>
        /// True only when the instance comes from FromIsCanceled.
        /// </summary>
        [DataMember]
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Returns a TaskResultEventArgs object describing an event about a result related to an asynchronous task.
        /// </summary>
        /// <param name="taskId">Task identifier for the task for which this result object belong.</param>
        /// <param name="result">Result object for this task.</param>
        /// <returns>TaskResultEventArgs instance.</returns>
        public static TaskResultEventArgs FromResult(Guid taskId, object result)
        {
            // The Guid.Empty check is repeated because the private constructor does not check it.
            if (taskId == Guid.Empty)
                throw new ArgumentException("Invalid id", "taskId");

            // Result may be null, so a null result is still a success, told apart by null
            // ExceptionName and IsCanceled false.
            return new TaskResultEventArgs(taskId, result, null, null, false);
        }

        /// <summary>
        /// Returns a TaskResultEventArgs object describing an event about an exception thrown from an asynchronous task.
        /// </summary>
        /// <param name="taskId">Task identifier for the task for which this result object belong.</param>
        /// <param name="exceptionName">The name of the exception.</param>
        /// <param name="serializedException">The serialized exception.</param>
        /// <returns>TaskResultEventArgs instance.</returns>
        public static TaskResultEventArgs FromException(Guid taskId, string exceptionName, byte[] serializedException)
        {
            // All three checks run before construction, so an exception outcome always has a name
            // and bytes.
            if (taskId == Guid.Empty)
                throw new ArgumentException("Invalid id", "taskId");

            if (exceptionName == null) throw new ArgumentNullException("exceptionName");

            if (serializedException == null) throw new ArgumentNullException("serializedException");

            return new TaskResultEventArgs(taskId, null, exceptionName, serializedException, false);
        }

        /// <summary>
        /// Returns a TaskResultEventArgs object describing that the asynchronous task was aborted.
        /// </summary>
        /// <param name="taskId">Task identifier for the task for which this result object belong.</param>
        /// <returns>TaskResultEventArgs instance.</returns>
        public static TaskResultEventArgs FromIsCanceled(Guid taskId)
        {
            // Carries no result and no exception, so a receiver can only test IsCanceled.
            if (taskId == Guid.Empty)
                throw new ArgumentException("Invalid id", "taskId");

            return new TaskResultEventArgs(taskId, null, null, null, true);
        }
    }
}

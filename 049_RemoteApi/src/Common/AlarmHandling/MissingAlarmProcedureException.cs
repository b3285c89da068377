#region

using System;
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.Common.AlarmHandling
{
    /// <summary>
    /// Thrown when any exception is thrown running procedure installed in response to a triggered alarm.
    /// </summary>
    [Serializable]
    public class MissingAlarmProcedureException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAlarmProcedureException"/> class.
        /// </summary>
        public MissingAlarmProcedureException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAlarmProcedureException"/> class.
        /// </summary>
        /// <param name="message"> The message. </param>
        public MissingAlarmProcedureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAlarmProcedureException"/> class.
        /// </summary>
        /// <param name="message"> The message. </param>
        /// <param name="exception"> The exception. </param>
        public MissingAlarmProcedureException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingAlarmProcedureException"/> class.
        /// </summary>
        /// <param name="info">
        /// The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.
        /// </param>
        protected MissingAlarmProcedureException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

/*
 * Exception that carries an Error, so catch sites can recover its code; the exception's message is
 * the Error's message.
 */
using System;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    internal class ErrorException : Exception
    {
        public ErrorException(Error error) : base(error.Message)
        {
            this.Error = error;
        }
        public ErrorException(Error error, Exception innerException) : base(error.Message, innerException)
        {
            this.Error = error;
        }
        public Error Error { get; private set; }
    }
}

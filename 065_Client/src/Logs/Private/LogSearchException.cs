/*
 * Log search failure carrying a message and the underlying exception.
 */
using System;




namespace Client.Logs.Private

{
  public class LogSearchException : Exception

  {

    public LogSearchException(string message, Exception innerException) : base(message, innerException)

    {

    }

  }

}

/*
 * Exception for a malformed registry address, thrown by the value address parser when the parsed
 * value name is empty.
 */
namespace CA.Core.RegistryAccess
{
  using System;

  public class RegistryKeyException : Exception
  {
    public RegistryKeyException()
      : base() { }

    public RegistryKeyException(string message)
      : base(message) { }

    public RegistryKeyException(string message, Exception inner)
      : base(message, inner) { }
  }
}

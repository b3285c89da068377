namespace Lannetor.Component.EventBridge.EventListener.Exceptions;

/// <summary>
/// Exception thrown when an error occurs in the EventListener module.
/// </summary>
public class EventListenerException(string message, Exception? innerException = null) : Exception(message, innerException);

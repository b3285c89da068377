using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.AudioFiles.Exceptions;

/// <summary>
/// Represents errors that occur during audio files operations, including client requests and service processing.
/// </summary>
public class AudioFilesException(string message, Exception? innerException = null) : CoreException(message, innerException);

/*
 * Exception raised by SettingsService for invalid input and for wrapped persistence failures.
 */
using System;
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Settings.Exceptions;

public class SettingsException : CoreException
{
    public SettingsException(string message, Exception? innerException = null): base(message, innerException)
    {
    }
}

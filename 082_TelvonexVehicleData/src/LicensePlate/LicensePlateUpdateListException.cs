/*
 * Exception subclass that only forwards a message to Exception.
 */
namespace Telvonex.Vehicle.Data.LicensePlate;

using System;

internal class LicensePlateUpdateListException : Exception
{
    public LicensePlateUpdateListException(string message) : base(message)
    {
    }
}

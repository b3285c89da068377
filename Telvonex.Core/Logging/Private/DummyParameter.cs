namespace Telvonex.Core.Logging.Private
{
    /// <summary>Marks the Log.Create overload that names the log after the calling type.</summary>
    public sealed class DummyParameter
    {
    }
}

namespace CA.Core.Localization
{
    /// <summary>
    /// Whether lengths are shown metric or imperial.
    /// </summary>
    public interface IMeasurementSystemService
    {
        MeasurementSystem GetMeasurementSystem();
    }
}

namespace CA.Core.Localization
{
    public enum MeasurementSystem
    {
        Metric,
        Imperial
    }
}

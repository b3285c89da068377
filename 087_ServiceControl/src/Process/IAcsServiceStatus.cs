namespace ServiceControl.Process
{
    /// <summary>
    /// Status of the product's own service (AcsServiceStatus).
    /// </summary>
    public interface IAcsServiceStatus : IServiceStatus
    {
    }
}

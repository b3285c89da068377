namespace CollectorService.Common;

/// <summary>Custom interface for common proxy support.</summary>
public interface IProxyHelper
{
    /// <summary> Returns the value of the HTTPS proxy. </summary>
    public string GetHttpsProxy();
}

namespace Client.Configuration.Tab;


/// <summary>
/// Holds the filter text as a settable string property.
/// </summary>
public interface IConfigurationFilterService
{
    string FilterText { get; set; }
}

namespace Client.Recordings.ExternalData.Private;

/// <summary>
/// Model for an external data source type combobox entry.
/// </summary>
internal class ExternalDataSourceTypeModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalDataSourceTypeModel"/> class.
    /// </summary>
    public ExternalDataSourceTypeModel(string name, string componentId = null)
    {
        Name = name;
        // Name is display text, and ComponentId is the key that tells components apart.
        ComponentId = componentId;
    }

    /// <summary>
    /// Name of the component in multiple languages.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Unique name of the component.
    /// </summary>
    public string ComponentId { get; }
}

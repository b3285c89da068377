namespace Client.Configuration.Application.Settings;

/// <summary>
/// Marker values used to distinguish differing settings in a multi user client.
/// </summary>
public static class MucDifferenceMarkers
{
    /// <summary>
    /// A nullable value is different on one or more users of the MUC client.
    /// </summary>
    public const object? Null = null;

    /// <summary>
    /// A string value is different on one or more users of the MUC client.
    /// </summary>
    public const string Text = "---";

    /// <summary>
    /// A value is null or whitespace and different on one or more users of the MUC client.
    /// </summary>
    public const string EmptyText = "";
}

using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI.Controls.MultiSelectComboBox;

namespace Client.Recordings.ExternalData.Private;

/// <summary>
/// Item model for external data source selection.
/// </summary>
internal class ExternalDataSourceItemModel : IMultiSelectComboBoxItemModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalDataSourceItemModel"/> class.
    /// </summary>
    public ExternalDataSourceItemModel(ServerId serverId, string? serverName, int sourceId, string name)
    {
        ServerId = serverId;
        ServerName = serverName;
        SourceId = sourceId;
        SourceName = name;
        // The server name is appended only when one is given, e.g. "Door A" on "Server1" becomes
        // "Door A (Server1)". Passing null for serverName keeps the bare source name.
        Name = serverName is null ? name : $"{name} ({serverName})";
        // Built from SourceId alone, so it is the same whether or not the server suffix appears in
        // Name.
        AutomationId = $"source_{SourceId}";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalDataSourceItemModel"/> class.
    /// </summary>
    public ExternalDataSourceItemModel(ServerId serverId, string? serverName, int sourceId, string name, string groupName)
    : this(serverId, serverName, sourceId, name)
    {
        GroupName = groupName;
        // The group's automation ID reuses the group name as is.
        GroupAutomationId = groupName;
    }

    /// <summary>
    /// The server ID.
    /// </summary>
    public ServerId ServerId { get; }

    /// <summary>
    /// The name of the server the source belongs to.
    /// </summary>
    public string? ServerName { get; }

    /// <summary>
    /// The source ID.
    /// </summary>
    public int SourceId { get; }

    /// <summary>
    /// The source name.
    /// </summary>
    public string SourceName { get; }

    /// <summary>
    /// The name of the entry.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// The name of the source's group, or null.
    /// </summary>
    public string? GroupName { get; set; }

    /// <summary>
    /// The tool tip for the item.
    /// </summary>
    public string? ToolTip { get; set; }

    /// <summary>
    /// The font weight of the item.
    /// </summary>
    public System.Windows.FontWeight FontWeight { get; set; }

    /// <summary>
    /// The source's automation ID for the selection view.
    /// </summary>
    public string? AutomationId { get; set; }

    /// <summary>
    /// The group's automation ID for the selection view.
    /// </summary>
    public string? GroupAutomationId { get; set; }

    /// <inheritdoc/>
    public override string ToString()
    {
        // Invariant culture keeps the output the same on every machine, whatever its locale
        // settings.
        return string.Format(CultureInfo.InvariantCulture, "SourceId: {0}, Name: {1}, GroupName: {2}", SourceId, Name, GroupName);
    }
}

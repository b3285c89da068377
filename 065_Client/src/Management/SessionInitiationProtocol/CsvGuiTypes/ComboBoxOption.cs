/*
 * Holds the label, italic flag, multi-column flag and optional group id of one entry in the
 * per-column header drop-downs.
 */
namespace Client.Management.SessionInitiationProtocol.CsvGuiTypes;

public class ComboBoxOption
{
	/// <summary>
	/// When set, ColumnHeadersComboBoxManager resets other columns whose chosen option has the same
	/// group id.
	/// </summary>
	private readonly int? groupIdForMaxOneSelection;

	public ComboBoxOption(string label, bool allowMultipleColumnSelection = false, bool italic = false)
	{
		Label = label;
		AllowMultipleColumnSelection = allowMultipleColumnSelection;
		Italic = italic;
		groupIdForMaxOneSelection = null;
	}

	public ComboBoxOption(string label, int groupIdForMaxOneSelection, bool allowMultipleColumnSelection = false, bool italic = false)
	{
		Label = label;
		AllowMultipleColumnSelection = allowMultipleColumnSelection;
		Italic = italic;
		this.groupIdForMaxOneSelection = groupIdForMaxOneSelection;
	}

	public string Label { get; }

	public bool AllowMultipleColumnSelection { get; }

	public bool Italic { get; }

	public int? GroupIdForMaxOneSelection => groupIdForMaxOneSelection;
}

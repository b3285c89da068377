/*
 * Pairs a display name with the search expression that an enumeration option contributes.
 */
namespace Client.Recordings.ExternalData.Private.SearchOption;

internal class EnumerationOptionItem
{
	public EnumerationOptionItem(string name, string expression)
	{
		Name = name;
		Expression = expression;
	}

	public string Name { get; }
	public string Expression { get; }
}

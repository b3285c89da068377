/*
 * Re-indents compact JSON for display by scanning it one character at a time, putting each bracket
 * and each token after a bracket or comma on a new line indented by the current nesting depth.
 */
using System.Diagnostics.CodeAnalysis;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;

[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "This class is a candidate for publication, thus no A_ prefix")]
public static class JsonUtility
{
	/// <summary>
	/// Example: {"a":1} with the defaults gives "\r\n{\r\n\t"a":1\r\n}"; the output starts with the
	/// delimiter whenever the input starts with a bracket, and depth never drops below zero on
	/// unbalanced closers.
	/// </summary>
	public static string GetPrintFormatted(string plainJson, string indentationUnit = "\t", string lineDelimiter = "\r\n")
	{
		string result = "";
		int indentationLevel = 0;

		for (int i = 0; i < plainJson.Length; i++)
		{
			if (plainJson[i] == '[' || plainJson[i] == '{')
			{
				result += lineDelimiter + GetIndentationString(indentationLevel, indentationUnit) + plainJson[i];
				indentationLevel++;
			}
			else if (plainJson[i] == ']' || plainJson[i] == '}')
			{
				if (indentationLevel > 0)
				{
					indentationLevel--;
				}

				result += lineDelimiter + GetIndentationString(indentationLevel, indentationUnit) + plainJson[i];
			}
			else if (plainJson[i] == ',')
			{
				result += plainJson[i];
			}
			else
			{
				bool lineBreakRequired = i > 0 && (plainJson[i - 1] == '[' || plainJson[i - 1] == '{' || plainJson[i - 1] == ']' || plainJson[i - 1] == '}' || plainJson[i - 1] == ',');
				if (lineBreakRequired)
				{
					result += lineDelimiter + GetIndentationString(indentationLevel, indentationUnit);
				}

				// Other characters, whitespace included, are copied unchanged.
				result += plainJson[i];
			}
		}

		return result;
	}

	private static string GetIndentationString(int indentationLevel, string indentationUnit)
	{
		string result = "";
		for (int i = 0; i < indentationLevel; i++)
		{
			result += indentationUnit;
		}

		return result;
	}
}

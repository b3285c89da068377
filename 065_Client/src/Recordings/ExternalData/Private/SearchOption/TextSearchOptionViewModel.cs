/*
 * Turns typed text into search text by replacing each {0} in the expression, so expression x={0}
 * with text 5 gives (x=5). Blank text gives null.
 */
using System;

namespace Client.Recordings.ExternalData.Private.SearchOption;

internal class TextSearchOptionViewModel : SearchOptionViewModelBase
{
	public TextSearchOptionViewModel(string id, string name, string expression) : base(id, name)
	{
		Expression = expression;
	}

	public string Text
	{
		get => Get<string>();
		set => Set(value); 
	}
	
	public override string? SearchText
	{
		get
		{
			return string.IsNullOrWhiteSpace(Text) ? null : $"({Expression.Replace("{0}", Text, StringComparison.Ordinal)})";
		}
	}
	
	private string Expression { get; }
}

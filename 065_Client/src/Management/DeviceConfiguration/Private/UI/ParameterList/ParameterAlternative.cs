using Telvonex.Core.Contracts;

namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

///
/// An alternative input (Text, Value)
///
internal class ParameterAlternative
{
    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterAlternative(string text, string value)
    {
        // Value is required. A blank or whitespace text falls back to the value.
        value.RequiresNotNull();

        this.Text = string.IsNullOrWhiteSpace(text)
            ? value
            : text;

        this.Value = value;
    }

    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterAlternative(string text)
        : this(text, text)
    {
    }

    ///
    /// Shown as a tooltip of the control displaying the list of alternatives
    ///
    public string Text { get; private set; }

    ///
    /// The value of this alternative, which will be transformed to xml when saving
    ///
    public string Value { get; private set; }

    ///
    /// Bases equality on the value.
    ///
    ///
    /// For detailed Information, see
    /// http://msdn.microsoft.com/en-us/library/ms173147.aspx
    ///
    ///
    /// The object to compare with.
    ///
    public override bool Equals(object obj)
    {
        // Comparing exact types keeps an instance of a derived type from equalling a base instance
        // with the same value.
        if (obj == null || this.GetType() != obj.GetType())
        {
            return false;
        }

        var other = (ParameterAlternative)obj;
        // Text is ignored, so two alternatives with the same value but different texts are equal.
        return other.Value == this.Value;
    }

    //// We need to override GetHashCode since we overrode equals (which is a good pattern).
    public override int GetHashCode()
    {
        // An ordinal hash matches the ordinal == used in Equals.
        return this.Value.GetHashCode(StringComparison.Ordinal);
    }
}

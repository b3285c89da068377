namespace Client.Common.UI.Controls.PropertyGridControl;
/// <summary>
/// Interface that is used when binding an editor on a custom type.
/// It contains the <see cref="ITypeEditor"/> that will represent the editor, the <see cref="Type"/> of the object that should use the editor and the <see cref="Properties"/> of the properties.
/// </summary>
public interface ICustomTypeEditor
{
    /// <summary>
    /// The <see cref="ITypeEditor"/> that contains an editor for the items.
    /// </summary>
    ITypeEditor Editor { get; set; }
    /// <summary>
    /// The <see cref="Type"/> of the object that should use the editor.
    /// </summary>
    Type TargetType { get; set; }
    /// <summary>
    /// The <see cref="IList{String}"/> of property names that should use the editor.
    /// </summary>
    IList<string> Properties { get; set; }
}

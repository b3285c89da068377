using System.Windows;

namespace Client.Common.UI.Controls.PropertyGridControl;

/// <summary>
///  Interface defining a <see cref="ITypeEditor"/> and which properties to attach it to
/// </summary>
public interface ITypeEditor
{
    /// <summary>
    /// Attaches the data context to the editor that is produced
    /// </summary>
    void Attach(PropertyItem propertyItem);

    /// <summary>
    /// Resolve the editor
    /// </summary>
    FrameworkElement ResolveEditor();
}

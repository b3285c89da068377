using System.Windows.Controls.Primitives;

namespace Client.Common.UI.Controls.Buttons
{
    /// <summary>
    /// Toggle button showing a graphic; the views give it its icon and style.
    /// </summary>
    public class GraphicToggleButton : ToggleButton
    {
    }
}

/*
 * An empty user control with no behavior of its own.
 */
using System.Windows.Controls;

namespace Client.Tabs.Monitor.Private.UI.DropAreaElement
{
    class DropAreaElement: UserControl
    {
        public DropAreaElement()
        {
        }
    }
}

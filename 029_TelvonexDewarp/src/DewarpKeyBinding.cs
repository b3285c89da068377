/*
 * A key binding tagged with the dewarp action that DewarpBehavior supplies a command for.
 */
using System.Windows.Input;

namespace Telvonex.Dewarp
{
    public class DewarpKeyBinding : KeyBinding
    {
        public DewarpAction Action { get; set; }
    }
}

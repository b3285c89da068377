/*
 * Typed collection that DewarpBehavior.DewarpKeyBindings holds and walks when binding keys.
 */
using System.Collections.ObjectModel;

namespace Telvonex.Dewarp
{
    public class DewarpKeyBindingCollection : Collection<DewarpKeyBinding>
    {
    }
}

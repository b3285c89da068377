using System.Collections.Generic;
using System.Linq;

using ButtonMapBinding = Client.Configuration.Rules.ButtonHandling.ButtonMapBinding;

namespace Client.Configuration.Rules.RuleHandling.Data;

public class ButtonMapBindingUpdate
{
    /// <summary>
    /// Bindings is stored as given, not copied, so the caller's collection stays shared.
    /// </summary>
    public ButtonMapBindingUpdate(int mapId, IEnumerable<ButtonMapBinding> bindings)
    {
        MapId = mapId;
        Bindings = bindings;
    }

    public int MapId { get; set; }
    public IEnumerable<ButtonMapBinding> Bindings { get; set; }

    /// <summary>
    /// Clone the ButtonMapBindingUpdate object, with all its Bindings
    /// </summary>
    public ButtonMapBindingUpdate Clone()
    {
        // Materializes the sequence into a new list so the duplicate holds its own bindings; a
        // lazily evaluated Bindings would otherwise be re-enumerated. A null Bindings throws here.
        return new ButtonMapBindingUpdate(MapId, new List<ButtonMapBinding>(Bindings.Select(b => (ButtonMapBinding)b.Clone())));
    }

    /// <summary>
    /// Copy the ButtonMapBindingUpdate object, with all its Bindings
    /// </summary>
    public ButtonMapBindingUpdate Copy()
    {
        // Same as Clone, but each binding goes through Copy, so the two duplicates can differ per
        // binding.
        return new ButtonMapBindingUpdate(MapId, new List<ButtonMapBinding>(Bindings.Select(b => (ButtonMapBinding)b.Copy())));
    }
}

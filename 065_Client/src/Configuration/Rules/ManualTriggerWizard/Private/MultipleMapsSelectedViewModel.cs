using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using System.Collections.Generic;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// List entry standing for a selection of several maps. SelectedMaps starts empty, never null.
    /// </summary>
    internal class MultipleMapsSelectedViewModel : BindableMapViewModel
    {
        public MultipleMapsSelectedViewModel(int id, string name) : base(id, name)
        {
            SelectedMaps = new List<BindableMapViewModel>();
        }

        /// <summary>
        /// Property for the selected map labels in an instance of the BindableMapSelectionControl when multiple maps are selected.
        /// </summary>
        /// <remarks>
        /// Displayed only when the selection in the BindableMapSelectionControl contains multiple maps.
        /// </remarks>
        public IList<BindableMapViewModel> SelectedMaps { get; set; }
    }
}

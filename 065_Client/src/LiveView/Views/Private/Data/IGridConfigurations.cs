using System.Collections.Generic;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.Private.Data
{
    /// <summary>
    /// What callers use of <see cref="DefaultGridConfigurations"/>: the layouts offered for camera views.
    /// </summary>
    public interface IGridConfigurations
    {
        IEnumerable<GridConfigurationViewModel> ViewConfigurations { get; }

        void SetCurrentGridConfiguration(GridConfigurationViewModel gridConfiguration);

        bool HasMatchingConfiguration(GridConfigurationViewModel gridConfiguration);
    }
}

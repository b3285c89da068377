namespace Client.Views.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// Source of the layouts offered for camera views.
    /// </summary>
    public interface IGridConfigurations
    {
        /// <summary>
        /// Get the grid configurations - if applicable also the custom grid configuration at the first position
        /// </summary>
        IEnumerable<GridConfigurationViewModel> ViewConfigurations { get; }

        /// <summary>
        /// Passing null clears the current layout.
        /// </summary>
        void SetCurrentGridConfiguration(GridConfigurationViewModel gridConfiguration);

        /// <summary>
        /// Checks the given layout against the built-in layouts only.
        /// </summary>
        bool HasMatchingConfiguration(GridConfigurationViewModel gridConfiguration);
    }
}

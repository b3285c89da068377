namespace Client.LiveView.Views.Data
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Views.Data;

    /// <summary>
    /// View model for selecting a Grid configuration.
    /// </summary>
    public class GridConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="configurationMode">The configuration mode.</param>
        /// <param name="placeholders">The placeholders.</param>
        public GridConfigurationViewModel(GridConfigurationMode configurationMode, params PlaceholderViewModel[] placeholders)
        {
            // The placeholders are copied into a new collection, so later changes to the passed
            // array do not show up in the grid.
            this.Placeholders = new ObservableCollection<PlaceholderViewModel>(placeholders);
            this.GridConfigurationMode = configurationMode;
        }

        /// <summary>
        /// Gets the placeholders.
        /// </summary>
        /// <value>
        /// The placeholders.
        /// </value>
        public ObservableCollection<PlaceholderViewModel> Placeholders { get; private set; }

        /// <summary>
        /// Gets the grid configuration mode.
        /// </summary>
        /// <value>
        /// The configuration mode.
        /// </value>
        public GridConfigurationMode GridConfigurationMode { get; private set; }

        /// <summary>
        /// Gets description of the grid configuration mode.
        /// </summary>
        public string GridConfigurationModeText
        {
            get
            {
                // A value missing from this switch still shows its enum name and is logged, so
                // adding a mode without a resource does not break the display.
                switch (GridConfigurationMode)
                {
                    case GridConfigurationMode.Wide:
                        return Properties.Resources.GridConfigurationViewModel_Mode_Wide;
                    case GridConfigurationMode.Corridor:
                        return Properties.Resources.GridConfigurationViewModel_Mode_Corridor;
                    case GridConfigurationMode.Standard:
                        return Properties.Resources.GridConfigurationViewModel_Mode_Standard;
                    case GridConfigurationMode.Current:
                        return Properties.Resources.GridConfigurationViewModel_Mode_Current;
                    case GridConfigurationMode.Panorama:
                        return Properties.Resources.GridConfigurationViewModel_Mode_Panorama;
                    default:
                        Log.Error("Unknown grid format: " + GridConfigurationMode);
                        return GridConfigurationMode.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height
        {
            // The grid height is the lowest edge of any placeholder. For example, a cell at row 2
            // with height 2 gives 4. Max throws on an empty collection, so this must not be read
            // before placeholders exist.
            get { return this.Placeholders.Max(placeHolder => placeHolder.Row + placeHolder.Height); }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width
        {
            // Same as Height, using columns. For example, a cell at column 1 with width 3 gives 4.
            get { return this.Placeholders.Max(placeHolder => placeHolder.Column + placeHolder.Width); }
        }

        #region Public methods

        /// <summary>
        /// Determines whether another <see cref="GridConfigurationViewModel"/> matches this <see cref="GridConfigurationViewModel"/>.
        /// </summary>
        /// <param name="viewModel">The view model to determine equality with.</param>
        /// <returns>
        /// <c>true</c> when another <see cref="GridConfigurationViewModel"/> matches this <see cref="GridConfigurationViewModel"/>.
        /// </returns>
        public bool IsMatchingGrid(GridConfigurationViewModel viewModel)
        {
            // Comparing the counts first, together with the containment check, makes the match
            // independent of order. With duplicate placeholders the two grids can still differ in
            // how many times each appears.
            if (this.Placeholders.Count != viewModel.Placeholders.Count)
            {
                return false;
            }
            
            // Placeholders match on column, row, width and height only; mode and order are
            // ignored.
            return viewModel.Placeholders.All(placeholder => this.ContainsPlaceholder(placeholder));
        }

        #endregion

        /// <summary>
        /// Determines whether a placeholder matches any of the placeholders in this grid.
        /// </summary>
        /// <param name="placeholderToFind">The placeholder to find.</param>
        /// <returns>
        ///   <c>true</c> if this grid contains the specified placeholder; otherwise, <c>false</c>.
        /// </returns>
        private bool ContainsPlaceholder(PlaceholderViewModel placeholderToFind)
        {
            return this.Placeholders.Any(
                placeholder => placeholder.Column == placeholderToFind.Column && placeholder.Row == placeholderToFind.Row && placeholder.Width == placeholderToFind.Width && placeholder.Height == placeholderToFind.Height);
        }
    }
}

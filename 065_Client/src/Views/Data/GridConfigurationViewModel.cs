/*
 * Describes a grid as a mode plus a set of rectangular placeholders measured in cells. It offers
 * localized text for the mode, the overall size in cells, and a comparison with another grid.
 * Width and Height are derived from the placeholders, and IsMatchingGrid compares placeholder
 * geometry regardless of order.
 */
namespace Client.Views.Data
{
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Properties;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class GridConfigurationViewModel : ViewModelBase
    {
        public GridConfigurationViewModel(GridConfigurationMode configurationMode, string automationId, params PlaceholderViewModel[] placeholders)
        {
            // The placeholders are copied into a new observable collection, so later changes to
            // the caller's array are not seen.
            Placeholders = new ObservableCollection<PlaceholderViewModel>(placeholders);
            GridConfigurationMode = configurationMode;
            AutomationId = automationId;
        }

        /// <summary>
        /// A configuration without an automation id (the default grids).
        /// </summary>
        public GridConfigurationViewModel(GridConfigurationMode configurationMode, params PlaceholderViewModel[] placeholders)
            : this(configurationMode, null, placeholders)
        {
        }

        public ObservableCollection<PlaceholderViewModel> Placeholders
        {
            get { return Property<ObservableCollection<PlaceholderViewModel>>(() => Placeholders); }
            private set { Property<ObservableCollection<PlaceholderViewModel>>(() => Placeholders, value); }
        }

        public GridConfigurationMode GridConfigurationMode
        {
            get => Get<GridConfigurationMode>();
            private set { Set(value); }
        }

        public string AutomationId
        {
            get => Get<string>();
            set { Set(value); }
        }

        public string GridConfigurationModeText
        {
            get
            {
                switch (GridConfigurationMode)
                {
                    case GridConfigurationMode.Dynamic:
                        return Resources.GridConfigurationViewModel_Mode_Dynamic;
                    case GridConfigurationMode.Wide:
                        return Resources.GridConfigurationViewModel_Mode_Wide;
                    case GridConfigurationMode.Corridor:
                        return Resources.GridConfigurationViewModel_Mode_Corridor;
                    case GridConfigurationMode.Standard:
                        return Resources.GridConfigurationViewModel_Mode_Standard;
                    case GridConfigurationMode.Current:
                        return Resources.GridConfigurationViewModel_Mode_Current;
                    case GridConfigurationMode.Panorama:
                        return Resources.GridConfigurationViewModel_Mode_Panorama;
                }

                // A mode without a case above is logged as an error and shown by its enum name
                // instead of localized text.
                Log.Error("Unknown grid format: " + GridConfigurationMode.ToString());

                return GridConfigurationMode.ToString();
            }
        }

        public int Height
        {
            // Bottom edge of the lowest placeholder, e.g. one at row 0 with height 2 and one at
            // row 2 with height 1 give 3; with no placeholders Max throws
            // InvalidOperationException.
            get { return Placeholders.Max(placeHolder => placeHolder.Row + placeHolder.Height); }
        }

        public int Width
        {
            // Right edge computed the same way, from column plus width.
            get { return Placeholders.Max(placeHolder => placeHolder.Column + placeHolder.Width); }
        }

        public bool IsMatchingGrid(GridConfigurationViewModel viewModel)
        {
            // Each of the other grid's placeholders needs only some equal one here, so with
            // duplicates the answer depends on which grid is asked: {a,b}.IsMatchingGrid({a,a}) is
            // true, while {a,a}.IsMatchingGrid({a,b}) is false.
            if (Placeholders.Count != viewModel.Placeholders.Count)
            {
                return false;
            }

            return viewModel.Placeholders.All(placeholder => ContainsPlaceholder(placeholder));
        }

        private bool ContainsPlaceholder(PlaceholderViewModel placeholderToFind)
        {
            // Placeholders are equal when column, row, width and height all agree; nothing else is
            // compared.
            return Placeholders.Any(placeholder => placeholder.Column == placeholderToFind.Column && placeholder.Row == placeholderToFind.Row && placeholder.Width == placeholderToFind.Width && placeholder.Height == placeholderToFind.Height);
        }
    }
}

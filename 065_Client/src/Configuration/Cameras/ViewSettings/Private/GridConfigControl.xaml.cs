/*
 * Draws a preview of a grid layout: one Border per placeholder of the bound
 * GridConfigurationViewModel, placed in LayoutRoot's rows and columns. The same rebuild runs in
 * OnLoaded and in OnGridConfigurationChanged once the control is loaded. Each rebuild calls
 * InitGrid, which creates the cells, and then SetGridToMatchConfiguration, which sizes the grid
 * and positions those cells; the order matters because positioning walks the children that
 * InitGrid just created.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.Views.Data;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Interaction logic for GridConfigControl.xaml.
    /// </summary>
    public partial class GridConfigControl : UserControl
    {
        /// <summary>
        /// The grid configuration property.
        /// </summary>
        public static readonly DependencyProperty GridConfigurationProperty = DependencyProperty.Register(
            "GridConfiguration", 
            typeof(GridConfigurationViewModel), 
            typeof(GridConfigControl), 
            new FrameworkPropertyMetadata(OnGridConfigurationChanged));

        /// <summary>
        /// Initializes a new instance of the <see cref="GridConfigControl"/> class.
        /// </summary>
        public GridConfigControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Gets or sets the grid configuration.
        /// </summary>
        /// <value>
        /// The grid configuration.
        /// </value>
        public GridConfigurationViewModel GridConfiguration
        {
            get { return (GridConfigurationViewModel)GetValue(GridConfigurationProperty); }
            set { SetValue(GridConfigurationProperty, value); }
        }

        /// <summary>
        /// The change callback returns early while IsLoaded is false, so a configuration assigned
        /// before loading is drawn only here.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no configuration the existing cells are left as they are.
            if (GridConfiguration == null)
            {
                return;
            }

            InitGrid(GridConfiguration.Placeholders.Count);
            SetGridToMatchConfiguration(LayoutRoot);
        }

        /// <summary>
        /// Create the view frames that represents each individual cell in the grid.
        /// </summary>
        private void InitGrid(int cellCount)
        {
            // Clearing first stops repeated rebuilds from piling up borders, so the cell count
            // always equals the count passed in.
            LayoutRoot.Children.Clear();

            for (int i = 0; i < cellCount; ++i)
            {
                // The fill is LayoutRoot's inherited text foreground brush, and the 1-unit margin
                // leaves a visible gap between neighbouring cells.
                var border = new Border
                                {
                                    Margin = new Thickness(1),
                                    Background = TextElement.GetForeground(LayoutRoot)
                                };

                LayoutRoot.Children.Add(border);
            }
        }

        /// <summary>
        /// Adds Height rows and Width columns of equal size, then gives child i the Row, Column and
        /// spans of placeholder i. For example, with Width 3, Height 2 and a placeholder at Row 1,
        /// Column 0 with Width 2, that cell covers the two bottom-left slots.
        /// </summary>
        private void SetGridToMatchConfiguration(Grid grid)
        {
            grid.RowDefinitions.Clear();
            for(int i = 0; i < GridConfiguration.Height; ++i)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }

            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < GridConfiguration.Width; ++i)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            int idx = 0;
            foreach (UIElement child in grid.Children)
            {
                // Any children beyond the placeholder list are stacked in the top-left single
                // cell.
                if (idx < GridConfiguration.Placeholders.Count)
                {
                    var placeHolder = GridConfiguration.Placeholders[idx];

                    Grid.SetRow(child, placeHolder.Row);
                    Grid.SetColumn(child, placeHolder.Column);
                    Grid.SetRowSpan(child, placeHolder.Height);
                    Grid.SetColumnSpan(child, placeHolder.Width);
                }
                else
                {
                    Grid.SetRow(child, 0);
                    Grid.SetColumn(child, 0);
                    Grid.SetRowSpan(child, 1);
                    Grid.SetColumnSpan(child, 1);
                }
                ++idx;
            }
        }

        private static void OnGridConfigurationChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var control = o as GridConfigControl;
            if (control == null)
            {
                return;
            }

            // Make sure we're initialized
            if (!control.IsLoaded || control.GridConfiguration == null)
            {
                // A null configuration leaves the current cells untouched, and before loading the
                // drawing is left to OnLoaded.
                return;
            }

            control.InitGrid(control.GridConfiguration.Placeholders.Count);
            control.SetGridToMatchConfiguration(control.LayoutRoot);
        }
    }
}

namespace Client.Configuration.Cameras.ViewSettings
{
  using System.Linq;
  using System.Windows;
  using System.Windows.Data;

  using Telvonex.UI.Mvvm;

  using Client.Common.RenderWindow;
  using Client.Common.UI.Controls.ServerSelection;
  using Client.LiveView.Views.Data;
  using Client.LiveView.Views.Private.Data;

  /// <summary>
  /// Names a grid view and picks its grid layout; OK applies the chosen layout to <see cref="GridViewFrame"/>.
  /// </summary>
  public partial class GridViewFrameDialog : ChromeWindow
  {
    private readonly IGridConfigurations gridConfigurations;

    public GridViewFrameDialog(IGridConfigurations gridConfigurations, IViewService viewService)
    {
      this.gridConfigurations = gridConfigurations;
      this.InitializeComponent();
      this.ComboBoxGridConfigurations.ItemsSource = gridConfigurations.ViewConfigurations.ToList();
    }

    public GridViewFrame GridViewFrame { get; set; }

    /// <summary>
    /// The name typed in the dialog; read back once ShowDialog returns true.
    /// </summary>
    public string ViewName { get; set; }

    public CollectionView CameraCollectionView { get; set; }

    public LayoutItemsCollection ViewsCollectionView { get; set; }

    public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; set; }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      this.TextBoxName.Text = this.ViewName;
      this.TextBoxName.Focus();
      this.TextBoxName.SelectAll();
      // The frame's own layout is the configuration whose mode is Current, when there is one.
      this.ComboBoxGridConfigurations.SelectedItem = this.gridConfigurations.ViewConfigurations
        .FirstOrDefault(configuration => configuration.GridConfigurationMode == Client.Views.Data.GridConfigurationMode.Current);
    }

    private void OnOKClicked(object sender, RoutedEventArgs e)
    {
      this.ViewName = this.TextBoxName.Text;
      if (this.ComboBoxGridConfigurations.SelectedItem is GridConfigurationViewModel gridConfiguration)
      {
        this.GridViewFrame.UpdateLayoutItems(gridConfiguration);
      }

      this.DialogResult = true;
    }
  }
}

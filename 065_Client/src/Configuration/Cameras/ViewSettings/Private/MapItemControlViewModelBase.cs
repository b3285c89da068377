namespace Client.Configuration.Cameras.ViewSettings.Private
{
  using System.Windows;

  using Telvonex.UI.Mvvm;

  /// <summary>
  /// Base class for <see cref="MapItem"/> control viewmodels which holds common properties.
  /// </summary>
  public abstract class MapItemControlViewModelBase : ViewModelBase
  {
    /// <summary>
    /// Gets or sets a value indicating whether this control is selected in the configuration application.
    /// </summary>
    public bool IsSelected
    {
      get { return this.Get<bool>(); }
      set
      {
        // Set raises change notification for the calling property.
        this.Set(value);
      }
    }

    /// <summary>
    /// Gets or sets the horizontal alignment of the control.
    /// </summary>
    public HorizontalAlignment HorizontalAlignment
    {
      get
      {
        return Get<HorizontalAlignment>();
      }
      set
      {
        Set(value);
      }
    }

    /// <summary>
    /// Gets or sets the vertical alignment of the control.
    /// </summary>
    public VerticalAlignment VerticalAlignment
    {
      get
      {
        return Get<VerticalAlignment>();
      }

      set
      {
        Set(value);
      }
    }
  }
}

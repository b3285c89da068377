namespace Client.Configuration.Cameras.ViewSettings
{
  using Telvonex.UI.Mvvm;

  /// <summary>
  /// Digital preset holds all the information needed for a successfully save of a preset by the user.
  /// </summary>
  public class DigitalPreset : Preset
  {
    /// <summary>
    /// Digital preset class list of parameters.
    /// </summary>
    /// <param name="id">The unique id of this digital preset.</param>
    /// <param name="name">The name of the digital.</param>
    /// <param name="pan">The pan of the preset.</param>
    /// <param name="tilt">The tilt of the preset.</param>
    /// <param name="zoom">The zoom of the preset.</param>
    public DigitalPreset(int id, string name, double pan, double tilt, double zoom)
      : base(name, string.Empty)
    {
      // The base receives an empty token, so Preset equality and hashing compare only name and
      // token. Two digital presets with the same name are equal whatever their Id, Pan, Tilt and
      // Zoom. The values are stored as given, with no range check.
      this.Id = id;
      this.Pan = pan;
      this.Tilt = tilt;
      this.Zoom = zoom;
    }

    /// <summary>
    /// Gets or sets the id of the preset.
    /// </summary>
    public int Id { get => this.Get<int>(); set => this.Set(value); }

    /// <summary>
    /// Gets or sets pan value.
    /// </summary>
    public double Pan { get => this.Get<double>(); set => this.Set(value); }

    /// <summary>
    /// Gets or sets tilt value.
    /// </summary>
    public double Tilt { get => this.Get<double>(); set => this.Set(value); }

    /// <summary>
    /// Gets or sets zoom value.
    /// </summary>
    public double Zoom { get => this.Get<double>(); set => this.Set(value); }
  }
}

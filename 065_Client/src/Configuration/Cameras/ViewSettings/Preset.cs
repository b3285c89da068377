namespace Client.Configuration.Cameras.ViewSettings
{
  using System;

  using Telvonex.UI.Mvvm;

  using CA.Core.Text;

  /// <summary>
  /// Preset holds all the information needed for a successfully save of a preset by the user.
  /// </summary>
  public class Preset : Notifier
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="Preset"/> class.
    /// Preset class list of parameters.
    /// </summary>
    /// <param name="name">The name of the preset.</param>
    /// <param name="token">The token for the preset.</param>
    public Preset(string name, string token)
    {
      this.Name = name;
      this.Token = token;
    }

    /// <summary>
    /// Gets or sets the name of the preset.
    /// </summary>
    public string Name { get => this.Get<string>(); set => this.Set(value); }

    /// <summary>
    /// Gets the display name of the preset.
    /// </summary>
    public string DisplayName => this.Name?.EncodeFromUnicodeToUtf8() ?? string.Empty;

    /// <summary>
    /// Gets or sets the token used for communication with the camera.
    /// </summary>
    public string Token { get => this.Get<string>(); set => this.Set(value); }

    /// <summary>
    /// Check if two <see cref="Preset"/> has the same token and name.
    /// </summary>
    /// <param name="obj">A <see cref="Preset"/>.</param>
    /// <returns>True if they are equal, otherwise false.</returns>
    public override bool Equals(object obj)
    {
      var preset = obj as Preset;
      // Only Name and Token take part, compared ordinally. Fields added by subclasses, such as
      // DigitalPreset's Id, are ignored.
      return this.Name == preset?.Name
             && this.Token == preset?.Token;
    }

    /// <summary>
    /// Returns a hash code based on the preset's token and name.
    /// </summary>
    /// <returns>Hash code.</returns>
    public override int GetHashCode()
    {
      // Hashes the same two fields Equals compares, so equal presets share a hash. Both are
      // settable, so renaming a preset held in a hash set changes its hash.
      return HashCode.Combine(this.Token, this.Name);
    }
  }
}

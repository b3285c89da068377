/*
 * Holds the strings a boolean image capability uses for its true and false states, kept through
 * the inherited Get/Set store.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
  using WindowsClientApi.Video.ImageConfiguration;

  public class BoolCapabilityModel : ImageCapabilityModel
  {
    public string TrueValue
    {
      get => this.Get<string>();
      set => this.Set(value);
    }

    public string FalseValue
    {
      get => this.Get<string>();
      set => this.Set(value);
    }
  }
}

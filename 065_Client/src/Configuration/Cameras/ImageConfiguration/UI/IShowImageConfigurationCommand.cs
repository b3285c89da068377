namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  /// <summary>
  /// What callers use of <see cref="ShowImageConfigurationCommand"/>: opens the image
  /// configuration camera picker.
  /// </summary>
  public interface IShowImageConfigurationCommand : System.Windows.Input.ICommand
  {
  }
}

namespace Client.Common.UI
{
  using Telvonex.Core.Contracts;

  using Drawing = System.Drawing;

  /// <summary>
  /// Defines a screen in a computer system.
  /// </summary>
  public class Screen
  {
    /// <summary>
    /// Screen index, zeri based.
    /// </summary>
    private readonly int index;

    /// <summary>
    /// The screen boundaries.
    /// </summary>
    private readonly Drawing.Rectangle bounds;

    /// <summary>
    /// The device name of this screen.
    /// </summary>
    private readonly string deviceName;

    /// <summary>
    /// Gets a value indicating whether is this <see cref="Screen"/> is the primary screen.
    /// </summary>
    private readonly bool isPrimaryScreen;

    /// <summary>
    /// Initializes a new instance of the <see cref="Screen"/> class.
    /// </summary>
    /// <param name="windowsFormsScreen">
    /// The windows forms Screen instance that this screen describes.
    /// </param>
    /// <param name="index">
    /// Index of the screen, zero based.
    /// </param>
    public Screen(System.Windows.Forms.Screen windowsFormsScreen, int index)
      : this(windowsFormsScreen.DeviceName, windowsFormsScreen.Bounds, index, windowsFormsScreen.Primary)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Screen"/> class.
    /// </summary>
    /// <param name="deviceName">
    /// Device name of the screen.
    /// </param>
    /// <param name="bounds">
    /// Bounds of the screen.
    /// </param>
    /// <param name="index">
    /// Screen index, zero based.
    /// </param>
    /// <param name="isPrimary">
    /// Indicates whether this is the primary screen. Defaults to <c>false</c>.
    /// </param>
    public Screen(string deviceName, Drawing.Rectangle bounds, int index, bool isPrimary = false)
    {
      // No validation is done; index, name and bounds are stored as given.
      this.index = index;
      this.deviceName = deviceName;
      this.bounds = bounds;
      this.isPrimaryScreen = isPrimary;
    }

    /// <summary>
    /// Gets the screen index, zero based.
    /// </summary>
    public int Index
    {
      get
      {
        return this.index;
      }
    }

    /// <summary>
    /// Gets the screen boundaries.
    /// </summary>
    public Drawing.Rectangle Bounds
    {
      // Bounds are in the virtual-desktop coordinates given by Windows Forms, so a screen left of
      // or above the primary one can have negative X or Y.
      get
      {
        return this.bounds;
      }
    }

    /// <summary>
    /// Gets the device name of this screen.
    /// </summary>
    public string DeviceName
    {
      get
      {
        return this.deviceName;
      }
    }

    /// <summary>
    /// Gets a value indicating whether is this <see cref="Screen"/> is the primary screen.
    /// </summary>
    public bool IsPrimaryScreen
    {
      get
      {
        return this.isPrimaryScreen;
      }
    }
  }
}

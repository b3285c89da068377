/*
 * Code-behind for a modal proxy settings window whose five dependency properties carry the proxy
 * type, address, port and local-bypass settings between the caller and the XAML bindings. The
 * caller sets ProxyType before showing the window, and Window_Loaded then checks the matching
 * radio button. Each radio button's Checked handler writes its choice back to ProxyType. OK closes
 * the dialog with DialogResult true only after DataBindingHelper.ValidateAndUpdate succeeds, and
 * the values stay in the properties for the caller to read.
 */
namespace Client.Application.LogOn
{
  using System.Windows;

  using Telvonex.Core.Logging;
  using CA.Core.ApplicationSettings;
  using Client.Common.RenderWindow;
  using Client.Common.UI.UIHelpers;
  using Telvonex.Net;

  public partial class ProxyDialog : ChromeWindow
  {
    public static readonly DependencyProperty ProxyTypeProperty = DependencyProperty.Register(
      nameof(ProxyType),
      typeof(ProxyType),
      typeof(ProxyDialog));

    public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
      nameof(Address),
      typeof(string),
      typeof(ProxyDialog));

    /// <summary>
    /// Nullable, so the port can be left unset.
    /// </summary>
    public static readonly DependencyProperty PortProperty = DependencyProperty.Register(
      nameof(Port),
      typeof(int?),
      typeof(ProxyDialog));

    public static readonly DependencyProperty IsBypassingLocalProperty = DependencyProperty.Register(
      nameof(IsBypassingLocal),
      typeof(bool),
      typeof(ProxyDialog));

    public static readonly DependencyProperty BypassLocalListProperty = DependencyProperty.Register(
      nameof(BypassLocalList),
      typeof(string),
      typeof(ProxyDialog));

    public ProxyDialog()
    {
      this.InitializeComponent();
    }

    public ProxyType ProxyType
    {
      get { return (ProxyType)this.GetValue(ProxyTypeProperty); }
      set { this.SetValue(ProxyTypeProperty, value); }
    }

    public string Address
    {
      get { return (string)this.GetValue(AddressProperty); }
      set { this.SetValue(AddressProperty, value); }
    }

    public int? Port
    {
      get { return (int?)this.GetValue(PortProperty); }
      set { this.SetValue(PortProperty, value); }
    }

    public bool IsBypassingLocal
    {
      get { return (bool)this.GetValue(IsBypassingLocalProperty); }
      set { this.SetValue(IsBypassingLocalProperty, value); }
    }

    public string BypassLocalList
    {
      get { return (string)this.GetValue(BypassLocalListProperty); }
      set { this.SetValue(BypassLocalListProperty, value); }
    }

    private void RadioButtonDirectConnection_Checked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Radio button direct connection checked");
      this.ProxyType = ProxyType.None;
    }

    private void RadioButtonIEProxy_Checked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Radio button IE proxy checked");
      this.ProxyType = ProxyType.IE;
    }

    private void RadioButtonManualProxy_Checked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Radio button manual proxy checked");
      this.ProxyType = ProxyType.Manual;
    }

    private void ButtonOK_Click(object sender, RoutedEventArgs e)
    {
      // When validation fails, the dialog stays open and the click is not logged; setting
      // DialogResult closes a window shown with ShowDialog.
      if (DataBindingHelper.ValidateAndUpdate(this))
      {
        Log.Info("ControlEvent - Button OK clicked");
        this.DialogResult = true;
      }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Values set before the window is shown are in place here, so the radio buttons reflect the
      // incoming ProxyType. Checking a button raises its Checked handler, which writes the same
      // value back. Any value outside the three cases leaves every button unchecked.
      switch (this.ProxyType)
      {
        case ProxyType.None:
          this.RadioButtonDirectConnection.IsChecked = true;
          break;
        case ProxyType.Manual:
          this.RadioButtonManualProxy.IsChecked = true;
          break;
        case ProxyType.IE:
          this.RadioButtonIEProxy.IsChecked = true;
          break;
        default:
          break;
      }
    }
  }
}

/*
 * A modal message box that takes the same argument combinations as MessageBox.Show and also
 * exposes a DoNotShowThisDialogAgain flag. Each ShowDialog overload writes only the properties it
 * receives and then calls CallShowDialog, which blocks in Window.ShowDialog and returns
 * ButtonClicked. The three button handlers translate their position into a MessageBoxResult
 * according to the Button layout, and each closes the window by setting DialogResult. Properties
 * an overload does not receive keep their defaults on a new instance and their earlier values on a
 * reused one. The flag is only stored; nothing in this class acts on it.
 */
using Telvonex.Core.Logging;
using Client.Common.RenderWindow;
using Client.Properties;
using System.Windows;

namespace Client.Common.UI.Dialogs;

/// <summary>
/// Dialog with an option to not show the dialog anymore, until the sessions ends (restarts the app).
/// </summary>
public partial class DoNotShowThisAgainDialog : ChromeWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DoNotShowThisAgainDialog"/> class.
    /// </summary>
    public DoNotShowThisAgainDialog()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty MessageBoxTextProperty =
        DependencyProperty.Register("MessageBoxText", typeof(string), typeof(DoNotShowThisAgainDialog));

    /// <summary>
    /// The caption comes from a resource string when no caption argument is given.
    /// </summary>
    public static readonly DependencyProperty CaptionProperty =
        DependencyProperty.Register("Caption", typeof(string), typeof(DoNotShowThisAgainDialog), new PropertyMetadata(Properties.Resources.DontShowAgainDialog_DefaultTitle_Pro));

    /// <summary>
    /// Defaults to OK, so with no other layout button 1 returns OK, and buttons 2 and 3 only log
    /// errors.
    /// </summary>
    public static readonly DependencyProperty ButtonProperty =
        DependencyProperty.Register("Button", typeof(MessageBoxButton), typeof(DoNotShowThisAgainDialog), new PropertyMetadata(MessageBoxButton.OK));

    /// <summary>
    /// Defaults to no icon, for the overloads that take no icon argument.
    /// </summary>
    public static readonly DependencyProperty IconImageProperty =
        DependencyProperty.Register("IconImage", typeof(MessageBoxImage), typeof(DoNotShowThisAgainDialog), new PropertyMetadata(MessageBoxImage.None));

    /// <summary>
    /// Only stored; none of the handlers here read DefaultResult.
    /// </summary>
    public static readonly DependencyProperty DefaultResultProperty =
        DependencyProperty.Register("DefaultResult", typeof(MessageBoxResult), typeof(DoNotShowThisAgainDialog));

    /// <summary>
    /// Starts at None. If the window is closed without using any of the three buttons, no handler
    /// runs, so a new instance returns None.
    /// </summary>
    public static readonly DependencyProperty ButtonClickedProperty =
        DependencyProperty.Register("ButtonClicked", typeof(MessageBoxResult), typeof(DoNotShowThisAgainDialog), new PropertyMetadata(MessageBoxResult.None));

    /// <summary>
    /// Only held for the caller to read after ShowDialog returns; this class never reads it.
    /// </summary>
    public static readonly DependencyProperty DoNotShowThisDialogAgainProperty =
        DependencyProperty.Register("DoNotShowThisDialogAgain", typeof(bool), typeof(DoNotShowThisAgainDialog));

    public string MessageBoxText
    {
        get { return (string)this.GetValue(MessageBoxTextProperty); }
        set { this.SetValue(MessageBoxTextProperty, value); }
    }

    public string Caption
    {
        get { return (string)this.GetValue(CaptionProperty); }
        set { this.SetValue(CaptionProperty, value); }
    }

    public MessageBoxButton Button
    {
        get { return (MessageBoxButton)this.GetValue(ButtonProperty); }
        set { this.SetValue(ButtonProperty, value); }
    }

    public MessageBoxImage IconImage
    {
        get { return (MessageBoxImage)this.GetValue(IconImageProperty); }
        set { this.SetValue(IconImageProperty, value); }
    }

    public MessageBoxResult DefaultResult
    {
        get { return (MessageBoxResult)this.GetValue(DefaultResultProperty); }
        set { this.SetValue(DefaultResultProperty, value); }
    }

    public MessageBoxResult ButtonClicked
    {
        get { return (MessageBoxResult)this.GetValue(ButtonClickedProperty); }
        set { this.SetValue(ButtonClickedProperty, value); }
    }

    public bool DoNotShowThisDialogAgain
    {
        get { return (bool)this.GetValue(DoNotShowThisDialogAgainProperty); }
        set { this.SetValue(DoNotShowThisDialogAgainProperty, value); }
    }

    /// <summary>
    /// The overloads cover the MessageBox.Show argument orders, with and without an owner window.
    /// </summary>
    public MessageBoxResult ShowDialog(string messageBoxText)
    {
        this.MessageBoxText = messageBoxText;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(string messageBoxText, string caption)
    {
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        return this.CallShowDialog();
    }

    /// <summary>
    /// Owner is set before the window is shown so the modal dialog opens over that window.
    /// </summary>
    public MessageBoxResult ShowDialog(Window owner, string messageBoxText)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(string messageBoxText, string caption, MessageBoxButton button)
    {
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(Window owner, string messageBoxText, string caption)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        this.IconImage = icon;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(Window owner, string messageBoxText, string caption, MessageBoxButton button)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        return this.CallShowDialog();
    }

    /// <summary>
    /// This is the one overload that sets a default result without an owner.
    /// </summary>
    public MessageBoxResult ShowDialog(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
    {
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        this.IconImage = icon;
        this.DefaultResult = defaultResult;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        this.IconImage = icon;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxResult defaultResult)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        this.DefaultResult = defaultResult;
        return this.CallShowDialog();
    }

    public MessageBoxResult ShowDialog(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
    {
        this.Owner = owner;
        this.MessageBoxText = messageBoxText;
        this.Caption = caption;
        this.Button = button;
        this.IconImage = icon;
        this.DefaultResult = defaultResult;
        return this.CallShowDialog();
    }

    /// <summary>
    /// Button 1 is the affirmative slot: OK in the OK and OKCancel layouts, Yes in YesNo and
    /// YesNoCancel.
    /// </summary>
    private void Button1_Clicked(object sender, RoutedEventArgs e)
    {
        switch (this.Button)
        {
            case MessageBoxButton.OK:
                this.ButtonClicked = MessageBoxResult.OK;
                Log.Info("ControlEvent - Button OK clicked");
                break;
            case MessageBoxButton.OKCancel:
                this.ButtonClicked = MessageBoxResult.OK;
                Log.Info("ControlEvent - Button OK clicked");
                break;
            case MessageBoxButton.YesNoCancel:
                this.ButtonClicked = MessageBoxResult.Yes;
                Log.Info("ControlEvent - Button YES clicked");
                break;
            case MessageBoxButton.YesNo:
                this.ButtonClicked = MessageBoxResult.Yes;
                Log.Info("ControlEvent - Button YES clicked");
                break;
            // Reached only for a value outside the four MessageBoxButton members, such as a cast
            // integer; ButtonClicked then keeps its previous value.
            default:
                Log.Error("ControlEvent - Button 1 has no defined type");
                break;
        }

        // Setting DialogResult closes a window opened with ShowDialog; the answer itself is read
        // from ButtonClicked, not from this bool.
        this.DialogResult = true;
    }

    /// <summary>
    /// Button 2 is Cancel in OKCancel and No in YesNo and YesNoCancel.
    /// </summary>
    private void Button2_Clicked(object sender, RoutedEventArgs e)
    {
        switch (this.Button)
        {
            // The OK layout has no meaning for button 2; if it is clicked anyway, no result is
            // recorded, but the window still closes below.
            case MessageBoxButton.OK:
                Log.Error("ControlEvent - Button 2 is not accessible");
                break;
            case MessageBoxButton.OKCancel:
                this.ButtonClicked = MessageBoxResult.Cancel;
                Log.Info("ControlEvent - Button Cancel clicked");
                break;
            case MessageBoxButton.YesNoCancel:
                this.ButtonClicked = MessageBoxResult.No;
                Log.Info("ControlEvent - Button NO clicked");
                break;
            case MessageBoxButton.YesNo:
                this.ButtonClicked = MessageBoxResult.No;
                Log.Info("ControlEvent - Button NO clicked");
                break;
            default:
                Log.Error("ControlEvent - Button 2 has no defined type");
                break;
        }

        // The window closes with true even for Cancel or No, so callers have to check the returned
        // MessageBoxResult rather than DialogResult.
        this.DialogResult = true;
    }

    /// <summary>
    /// Button 3 has a meaning only in YesNoCancel, where it is Cancel.
    /// </summary>
    private void Button3_Clicked(object sender, RoutedEventArgs e)
    {
        switch (this.Button)
        {
            case MessageBoxButton.OK:
            case MessageBoxButton.OKCancel:
            case MessageBoxButton.YesNo:
                Log.Error("ControlEvent - Button 3 is not accessible");
                break;
            case MessageBoxButton.YesNoCancel:
                this.ButtonClicked = MessageBoxResult.Cancel;
                Log.Info("ControlEvent - Button Cancel clicked");
                break;
            default:
                Log.Error("ControlEvent - Button 3 has no defined type");
                break;
        }

        // The window closes here even in layouts that define no third button.
        this.DialogResult = true;
    }

    /// <summary>
    /// Every overload ends here: it blocks until the window closes, then returns the recorded
    /// button result.
    /// </summary>
    private MessageBoxResult CallShowDialog()
    {
        // The bool? returned by Window.ShowDialog is discarded, because it is true for every
        // button.
        this.ShowDialog();
        return this.ButtonClicked;
    }
}

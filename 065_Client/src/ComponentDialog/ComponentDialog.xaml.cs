/*
 * Code-behind for the component dialog window; once its source exists it rounds Width and Height
 * up to whole device pixels, so 100.3 at a GetDpi factor of 1.5 becomes 151/1.5.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Client.Common.RenderWindow;
using Client.Common.UI;

namespace Client.ComponentDialog;

public partial class ComponentDialog : ChromeWindow
{
    public ComponentDialog()
    {
        InitializeComponent();
    }

    protected override void OnSourceInitialized(EventArgs e)
    {
        base.OnSourceInitialized(e);

        var dpi = this.GetDpi();

        Width = Math.Ceiling(Width * dpi.Width) / dpi.Width;
        Height = Math.Ceiling(Height * dpi.Height) / dpi.Height;
    }
}

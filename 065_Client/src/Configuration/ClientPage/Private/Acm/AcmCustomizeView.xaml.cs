/*
 * WPF code-behind for a user control; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;



namespace Client.Configuration.ClientPage.Private.Acm

{

  public partial class AcmCustomizeView : UserControl

  {

    public AcmCustomizeView()

    {

      InitializeComponent();

    }

  }

}

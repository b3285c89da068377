// The XAML namespace under which the client maps Telvonex.UI's selection controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telvonex.uservices.com/wpf/presentation/2007/uicontrols", "Telvonex.UI.Controls.Selection")]

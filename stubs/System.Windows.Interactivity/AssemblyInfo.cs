// Stand-in for System.Windows.Interactivity: the XAML namespace its callers map.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]

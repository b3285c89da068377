using System.Windows;

// Default styles of this assembly's own controls (NumericUpDown) are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

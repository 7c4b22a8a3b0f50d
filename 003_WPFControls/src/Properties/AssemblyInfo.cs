using System.Windows;

// The controls' templates are in Themes/Generic.xaml of this assembly; there are no
// theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

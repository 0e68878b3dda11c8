/*
 * Stand-in for the XAML namespace of the maker's WPF control suite, which is not available here:
 * markup that names the suite's namespace finds the stand-in controls of this folder.
 */
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: the templates, written in XAML,
// of the details that the IDE shows for an indicator.
using System.Windows;

namespace Microsoft.VisualStudio.CodeSense.Editor
{
    public class DetailsTemplateProvider : ResourceDictionary
    {
    }
}

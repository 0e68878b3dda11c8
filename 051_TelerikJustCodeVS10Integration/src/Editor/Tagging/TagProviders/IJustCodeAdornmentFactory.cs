/*
 * Factory contract exposing a format definition and building a WPF element from a tag geometry and
 * format.
 */
using System.Windows;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    public interface IJustCodeAdornmentFactory
    {
        CodeFormatDefinition FormatDefinition { get; }
        UIElement GenerateAdornment(TagGeometry geometry, CodeFormatDefinition formatDefinition);
    }
}

/*
 * Factory contract that builds a WPF element for a code metrics tag from text height and font
 * color.
 */
using System.Windows;
using System.Windows.Media;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    public interface IJustCodeCodeMetricsAdornmentFactory
    {
        UIElement GenerateAdornment(IJustCodeCodeMetricsAdornmentTag tag, double textHeight, Color fontColor);
    }
}

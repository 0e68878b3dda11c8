/*
 * Tag for a code metrics adornment that can remove a displayed UI element.
 */
using Microsoft.VisualStudio.Text.Tagging;
using System.Windows;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeCodeMetricsAdornmentTag : IJustCodeTag
    {
        void Remove(object sender, UIElement element);
    }
}

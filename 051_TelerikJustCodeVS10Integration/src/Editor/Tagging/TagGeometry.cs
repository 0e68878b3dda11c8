/*
 * A plain data holder that pairs a JustCode adornment tag with its buffer span and drawing data:
 * start and end points, character width, line height and a WPF geometry.
 */
using System.Windows;
using Microsoft.VisualStudio.Text;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class TagGeometry
    {
        public IJustCodeAdornmentTag Tag { get; set; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public double CharWidth { get; set; }
        public SnapshotSpan BufferSpan { get; set; }
        public System.Windows.Media.Geometry Geometry { get; set; }
        public int LineHeight { get; set; }
    }
}

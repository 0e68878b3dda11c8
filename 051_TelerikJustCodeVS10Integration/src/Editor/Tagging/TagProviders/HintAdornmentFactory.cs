/*
 * Draws a dashed line near the bottom of a hint-tagged span, in the foreground colour of the hint
 * format, which FormatDefinition sets to blue.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Shapes;

    [Export(typeof(IJustCodeAdornmentFactory))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class HintAdornmentFactory : IJustCodeAdornmentFactory
    {
        public UIElement GenerateAdornment(TagGeometry geometry, CodeFormatDefinition formatDefinition)
        {
            var hintTag = geometry.Tag as VsTextAdornmentTag;
            // Returns null for tags of any other type, or when the format has no foreground
            // colour.
            if (hintTag != null && formatDefinition.ForegroundColor != null)
            {
                var startPoint = geometry.StartPoint;
                var endPoint = geometry.EndPoint;
                var color = formatDefinition.ForegroundColor.Value;

                // The line is inset one unit at each end and drawn two units above the end point:
                // start (10,0) and end (50,16) give a line from x 11 to 49 at y 14.
                Line line = new Line
                {
                    X1 = startPoint.X + 1,
                    X2 = endPoint.X - 1,
                    Y1 = endPoint.Y - 2,
                    Y2 = endPoint.Y - 2,
                    StrokeDashArray = new DoubleCollection { 2, 2 },
                    Stroke = new SolidColorBrush(color),
                    SnapsToDevicePixels = true
                };

                return line;
            }

            return null;
        }

        public CodeFormatDefinition FormatDefinition
        {
            get
            {
                // A new definition is built on each get.
                return new CodeFormatDefinition("JustCode Hint Marker")
                {
                    ForegroundColor = Colors.Blue,
                };
            }
        }
    }
}

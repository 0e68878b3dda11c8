/*
 * Turns structural-highlighting tags into WPF line adornments for the editor. GenerateAdornment
 * drops any tag that is not a StructuralHighlightingTag, any disabled kind and any block too short
 * to draw, and then picks the stroke colour from the settings. GetAdornmentElement wraps the
 * geometry from GetGeometry in a crisp one-pixel stroke. GetGeometry first nudges the endpoints by
 * the tag's Type. It then draws either a guide line that runs from one line below the start to one
 * line above the end (FirstOrNextLineOfKind) or a bracket with short horizontal ticks, shaped by
 * the LineType setting. Settings are read again on every call.
 */
using System;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel.Composition;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;
using Telerik.JustCode.Services;
using System.Linq;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting.Options;

namespace Telerik.JustCode.StructuralHighlighting.UI
{
    /// <summary>
    /// Exported through MEF, so EditorService and SettingsService are filled by imports before
    /// GenerateAdornment runs.
    /// </summary>
    [Export(typeof(IJustCodeAdornmentFactory))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class StructuralHighlightingAdornmentFactory : IJustCodeAdornmentFactory
    {
        [Import]
        public IEditorService EditorService { get; set; }

        [Import]
        public ISettingsService SettingsService { get; set; }

        /// <summary>
        /// Returns null; GenerateAdornment ignores the formatDefinition it receives and takes its
        /// colour from the structural-highlighting settings.
        /// </summary>
        public CodeFormatDefinition FormatDefinition
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null whenever nothing should be drawn: a foreign tag, a disabled kind, the
        /// feature switched off, or a block spanning a single line.
        /// </summary>
        public UIElement GenerateAdornment(TagGeometry geometry, CodeFormatDefinition formatDefinition)
        {
            var tag = geometry.Tag as StructuralHighlightingTag;
            if (tag == null)
            {
                return null;
            }
            
            var structuralHighlightingSettings = SettingsService.Get<Telerik.JustCode.StructuralHighlighting.Options.StructuralHighlightingSettings>();

            // The dictionary is keyed by each item's Name and then indexed with the tag's Kind.
            // ToDictionary throws if two items share a name, and the indexer throws
            // KeyNotFoundException if no item matches the kind.
            var highlightingItems = structuralHighlightingSettings.HighlightingItems.Value.ToDictionary(x => x.Value.Name, x => x.Value);
            var highlightingItem = highlightingItems[tag.Kind];
            if (!highlightingItem.IsEnabled || !structuralHighlightingSettings.EnableStructuralHighlighting)
            {
                return null;
            }

            // Truncated toward zero, so a width of 7.8 becomes 7.
            var charWidth = (int)geometry.CharWidth;

            // A block that starts and ends in the same column, with its end no more than one line
            // plus a pixel below its start, has no vertical run to draw. With start Y 100 and
            // LineHeight 16, an end Y of 117 is skipped and an end Y of 118 is drawn.
            if (geometry.StartPoint.X == geometry.EndPoint.X && geometry.StartPoint.Y + geometry.LineHeight + 1 >= geometry.EndPoint.Y)
            {
                return null;
            }
            
            // An item with its own colour overrides the global default.
            var foreground = structuralHighlightingSettings.DefaultColor;
            if (highlightingItem.HasCustomColor)
            {
                foreground = highlightingItem.Color;
            }

            var element = this.GetAdornmentElement(geometry.StartPoint, geometry.EndPoint, charWidth, geometry.LineHeight, foreground, tag.Type, structuralHighlightingSettings.LineType);
            return element;
        }

        /// <summary>
        /// Builds the visual: the geometry is frozen so it becomes read-only, then stroked one
        /// pixel wide with device-pixel snapping.
        /// </summary>
        private UIElement GetAdornmentElement(Point startPoint, Point endPoint, int charWidth, int lineHeight, Color foreground, StructuralHighlightingType type, LineType lineType)
        {
            var path = new Path();

            var pathData = this.GetGeometry(startPoint, endPoint, type, lineType, charWidth, lineHeight);
            pathData.Freeze();
            path.Data = pathData;
            path.Stroke = new SolidColorBrush(foreground);
            path.StrokeThickness = 1;
            path.StrokeMiterLimit = 1;
            path.SnapsToDevicePixels = true;
            path.RenderTransformOrigin = new Point(0.0, 0.0);

            // Aliased edges turn off antialiasing, so the one-pixel stroke on the whole-number
            // coordinates from CreatePoint renders as a solid line instead of a blurred pair of
            // half-tone pixels.
            RenderOptions.SetEdgeMode(path, EdgeMode.Aliased);
            return path;
        }

        /// <summary>
        /// Coordinates are in editor pixels with Y growing downward; every drawn point passes
        /// through CreatePoint or Math.Round.
        /// </summary>
        private PathGeometry GetGeometry(Point startPoint, Point endPoint, StructuralHighlightingType type, LineType lineType, int charWidth, int lineHeight)
        {
            // FirstLineOfKind pulls both ends inward, moving the start down 2 and the end up 1.
            // NextLineOfKind does the same and also shifts both points 2 to the left, so start
            // (40,100) becomes (38,102).
            if (type == StructuralHighlightingType.FirstLineOfKind)
            {
                startPoint = new Point(startPoint.X, startPoint.Y + 2);
                endPoint = new Point(endPoint.X, endPoint.Y - 1);
            }
            else if (type == StructuralHighlightingType.NextLineOfKind)
            {
                startPoint = new Point(startPoint.X - 2, startPoint.Y + 2);
                endPoint = new Point(endPoint.X - 2, endPoint.Y - 1);
            }

            Point smallest;
            PathGeometry pathGeometry;
            PathFigure pathFigure;

            switch (lineType)
            {
                case LineType.Double:
                    // Double draws at the column of whichever point lies further left, so a block
                    // whose ends sit in different columns still gets a straight vertical line.
                    smallest = startPoint.X < endPoint.X ? startPoint : endPoint;
                    
                    // A single vertical line half a character right of that column. With X 40,
                    // charWidth 8, lineHeight 16, start Y 100 and end Y 200, it runs from (44,116)
                    // to (44,184).
                    if (type == StructuralHighlightingType.FirstOrNextLineOfKind)
                    {
                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1_0 = this.CreatePoint(smallest.X + charWidth * 0.5, startPoint.Y + lineHeight);
                        var p2_0 = this.CreatePoint(smallest.X + charWidth * 0.5, endPoint.Y - lineHeight);

                        var l1_0 = new LineSegment(p2_0, true);
                        pathFigure.StartPoint = p1_0;
                        pathFigure.Segments.Add(l1_0);
                        pathGeometry.Figures.Add(pathFigure);

                        return pathGeometry;
                    }
                    else
                    {
                        // A "[" shape: a tick from X+2 to X-2 at the start row, down at X-2, then
                        // a tick back to X+2 at the end row.
                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1 = this.CreatePoint(smallest.X + 2, startPoint.Y);
                        var p2 = this.CreatePoint(smallest.X - 2, startPoint.Y);
                        var p3 = this.CreatePoint(smallest.X - 2, endPoint.Y);
                        var p4 = this.CreatePoint(smallest.X + 2, endPoint.Y);

                        var l1 = new LineSegment(p2, true);
                        var l2 = new LineSegment(p3, true);
                        var l3 = new LineSegment(p4, true);

                        pathFigure.StartPoint = p1;
                        pathFigure.Segments.Add(l1);
                        pathFigure.Segments.Add(l2);
                        pathFigure.Segments.Add(l3);
                        pathGeometry.Figures.Add(pathFigure);

                        return pathGeometry;
                    }
                case LineType.Square:
                    if (type == StructuralHighlightingType.FirstOrNextLineOfKind)
                    {

                        // Equal columns need no corner, so the line is the same straight vertical
                        // line as in Double.
                        if (startPoint.X == endPoint.X)
                        {
                            pathGeometry = new PathGeometry();
                            pathFigure = new PathFigure();

                            var p1_0 = this.CreatePoint(startPoint.X + charWidth * 0.5, startPoint.Y + lineHeight);

                            var p2_0 = this.CreatePoint(startPoint.X + charWidth * 0.5, endPoint.Y - lineHeight);

                            var l1_0 = new LineSegment(p2_0, true);
                            pathFigure.StartPoint = p1_0;
                            pathFigure.Segments.Add(l1_0);
                            pathGeometry.Figures.Add(pathFigure);

                            return pathGeometry;
                        }

                        Point point3 = new Point();

                        // The corner goes one line above the end when the start lies left of the
                        // end, and one line below the start otherwise. With start (40,100), end
                        // (80,200), charWidth 8 and lineHeight 16, the path runs (44,116) to
                        // (44,184) to (84,184).
                        if (startPoint.X < endPoint.X)
                        {
                            point3.X = Math.Round(startPoint.X + charWidth * 0.5);
                            point3.Y = Math.Round(endPoint.Y - lineHeight);
                        }
                        else
                        {
                            point3.X = Math.Round(endPoint.X + charWidth * 0.5);
                            point3.Y = Math.Round(startPoint.Y + lineHeight);
                        }

                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1 = this.CreatePoint(startPoint.X + charWidth * 0.5, startPoint.Y + lineHeight);
                        var p4 = this.CreatePoint(endPoint.X + charWidth * 0.5, endPoint.Y - lineHeight);

                        var l1 = new LineSegment(point3, true);
                        var l2 = new LineSegment(p4, true);
                        pathFigure.StartPoint = p1;
                        pathFigure.Segments.Add(l1);
                        pathFigure.Segments.Add(l2);
                        pathGeometry.Figures.Add(pathFigure);

                        return pathGeometry;
                    }
                    else
                    {
                        // Equal columns give the plain "[" bracket at that column.
                        if (startPoint.X == endPoint.X)
                        {
                            pathGeometry = new PathGeometry();
                            pathFigure = new PathFigure();

                            var p1 = this.CreatePoint(startPoint.X + 2, startPoint.Y);
                            var p2 = this.CreatePoint(startPoint.X - 2, startPoint.Y);
                            var p3 = this.CreatePoint(startPoint.X - 2, endPoint.Y);
                            var p4 = this.CreatePoint(startPoint.X + 2, endPoint.Y);

                            var l1 = new LineSegment(p2, true);
                            var l2 = new LineSegment(p3, true);
                            var l3 = new LineSegment(p4, true);

                            pathFigure.StartPoint = p1;
                            pathFigure.Segments.Add(l1);
                            pathFigure.Segments.Add(l2);
                            pathFigure.Segments.Add(l3);
                            pathGeometry.Figures.Add(pathFigure);

                            return pathGeometry;
                        }

                        // Both step points share one row and take the start and end columns minus
                        // 2. For start (40,100), end (80,200) and lineHeight 16, the path is
                        // (42,100), (38,100), (38,184), (78,184), (78,200), (82,200).
                        var path_1 = new Point();
                        var path_3 = new Point();
                        path_1.X = Math.Round(startPoint.X - 2);
                        path_3.X = Math.Round(endPoint.X - 2);
                        if (startPoint.X < endPoint.X)
                        {
                            path_1.Y = Math.Round(endPoint.Y - lineHeight);
                            path_3.Y = Math.Round(endPoint.Y - lineHeight);
                        }
                        else
                        {
                            path_1.Y = Math.Round(startPoint.Y + lineHeight);
                            path_3.Y = Math.Round(startPoint.Y + lineHeight);
                        }

                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1_0 = this.CreatePoint(startPoint.X + 2, startPoint.Y);
                        var p2_0 = this.CreatePoint(startPoint.X - 2, startPoint.Y);
                        var p3_0 = this.CreatePoint(endPoint.X - 2, endPoint.Y);
                        var p4_0 = this.CreatePoint(endPoint.X + 2, endPoint.Y);

                        var l1_0 = new LineSegment(p2_0, true);
                        var l2_0 = new LineSegment(path_1, true);
                        var l3_0 = new LineSegment(path_3, true);
                        var l4 = new LineSegment(p3_0, true);
                        var l5 = new LineSegment(p4_0, true);

                        pathFigure.StartPoint = p1_0;
                        pathFigure.Segments.Add(l1_0);
                        pathFigure.Segments.Add(l2_0);
                        pathFigure.Segments.Add(l3_0);
                        pathFigure.Segments.Add(l4);
                        pathFigure.Segments.Add(l5);
                        pathGeometry.Figures.Add(pathFigure);

                        return pathGeometry;
                    }
                case LineType.Rounded:
                    // A single straight segment from half a character right of the start, one line
                    // below it, to the same offset at the end, one line above it. The segment is
                    // diagonal when the columns differ.
                    if (type == StructuralHighlightingType.FirstOrNextLineOfKind)
                    {
                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1_0 = this.CreatePoint(startPoint.X + charWidth * 0.5, startPoint.Y + lineHeight);
                        var p2_0 = this.CreatePoint(endPoint.X + charWidth * 0.5, endPoint.Y - lineHeight);

                        var l1_0 = new LineSegment(p2_0, true);
                        pathFigure.StartPoint = p1_0;
                        pathFigure.Segments.Add(l1_0);
                        pathGeometry.Figures.Add(pathFigure);

                        return pathGeometry;
                    }
                    else
                    {
                        // Equal columns again give the plain "[" bracket.
                        if (startPoint.X == endPoint.X)
                        {
                            pathGeometry = new PathGeometry();
                            pathFigure = new PathFigure();

                            var p1 = this.CreatePoint(startPoint.X + 2, startPoint.Y);
                            var p2 = this.CreatePoint(startPoint.X - 2, startPoint.Y);
                            var p3 = this.CreatePoint(startPoint.X - 2, endPoint.Y);
                            var p4 = this.CreatePoint(startPoint.X + 2, endPoint.Y);

                            var l1 = new LineSegment(p2, true);
                            var l2 = new LineSegment(p3, true);
                            var l3 = new LineSegment(p4, true);

                            pathFigure.StartPoint = p1;
                            pathFigure.Segments.Add(l1);
                            pathFigure.Segments.Add(l2);
                            pathFigure.Segments.Add(l3);
                            pathGeometry.Figures.Add(pathFigure);

                            return pathGeometry;
                        }

                        // Tick at the start, down one line in the start column, a diagonal to one
                        // line above the end in the end column, down to the end, then a tick. For
                        // start (40,100), end (80,200) and lineHeight 16: (42,100), (38,100),
                        // (38,116), (78,184), (78,200), (82,200).
                        pathGeometry = new PathGeometry();
                        pathFigure = new PathFigure();

                        var p1_0 = this.CreatePoint(startPoint.X + 2, startPoint.Y);
                        var p2_0 = this.CreatePoint(startPoint.X - 2, startPoint.Y);
                        var p3_0 = this.CreatePoint(startPoint.X - 2, startPoint.Y + lineHeight);
                        var p4_0 = this.CreatePoint(endPoint.X - 2, endPoint.Y - lineHeight);
                        var p5 = this.CreatePoint(endPoint.X - 2, endPoint.Y);
                        var p6 = this.CreatePoint(endPoint.X + 2, endPoint.Y);

                        var l1_0 = new LineSegment(p2_0, true);
                        var l2_0 = new LineSegment(p3_0, true);
                        var l3_0 = new LineSegment(p4_0, true);
                        var l4 = new LineSegment(p5, true);
                        var l5 = new LineSegment(p6, true);

                        pathFigure.StartPoint = p1_0;
                        pathFigure.Segments.Add(l1_0);
                        pathFigure.Segments.Add(l2_0);
                        pathFigure.Segments.Add(l3_0);
                        pathFigure.Segments.Add(l4);
                        pathFigure.Segments.Add(l5);
                        pathGeometry.Figures.Add(pathFigure);
                        return pathGeometry;
                    }
                // Any other LineType value yields no geometry.
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Rounds both coordinates to whole pixels so the aliased stroke lands on pixel boundaries.
        /// Math.Round rounds halves to even, so 44.5 becomes 44 and 45.5 becomes 46.
        /// </summary>
        private Point CreatePoint(double x, double y)
        {
            return new Point(Math.Round(x), Math.Round(y));
        }
    }
}

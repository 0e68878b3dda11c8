/*
 * Draws a colored horizontal line under text marked by a ColorHintTag. The host calls
 * GenerateAdornment with a TagGeometry. It rejects other tag kinds and spans that are too short,
 * then parses the tag's ColorHashString into a WPF Color and passes the points to
 * GetAdornmentElement. That method wraps the PathGeometry from GetGeometry in a Path with a
 * 3-pixel solid stroke of that color.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Telerik.JustCode.Services;
using Telerik.JustCode.StructuralHighlightingUI.VS2010.ColorHints;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;

namespace Telerik.JustCode.StructuralHighlighting.UI
{
    [System.ComponentModel.Composition.Export(typeof(IJustCodeAdornmentFactory))]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ColorHintsAdornmentFactory :
        IJustCodeAdornmentFactory
    {
        private IEditorService editorService;
        private IUserConfigurationService userConfigurationService;

        [System.ComponentModel.Composition.Import]
        public IEditorService EditorService
        {
            get
            {
                return editorService;
            }
            set
            {
                editorService = value;
            }
        }

        [System.ComponentModel.Composition.Import]
        public IUserConfigurationService UserConfigurationService
        {
            get
            {
                return userConfigurationService;
            }
            set
            {
                userConfigurationService = value;
            }
        }

        public CodeFormatDefinition FormatDefinition
        {
            get
            {
                return null;
            }
        }

        public UIElement GenerateAdornment(TagGeometry geometry, CodeFormatDefinition formatDefinition)
        {
            if (!(geometry.Tag is ColorHintTag))
            {
                return null;
            }

            // Skips hints whose ends share an X and whose end lies within one line height plus a
            // pixel of the start. For example, start (5, 20), end (5, 30) and LineHeight 15 give
            // 20 + 15 + 1 = 36 >= 30, so null is returned.
            if (geometry.StartPoint.X == geometry.EndPoint.X
                && geometry.StartPoint.Y + geometry.LineHeight + 1 >= geometry.EndPoint.Y)
            {
                return null;
            }

            var colorHintTag = (ColorHintTag)geometry.Tag;
            // WPF's ColorConverter accepts forms such as "#FF0000" or "Red", and the boxed result
            // is unboxed to Color.
            var adornmentColor = (Color)ColorConverter.ConvertFromString(colorHintTag.ColorHashString);
            return GetAdornmentElement(geometry.StartPoint, geometry.EndPoint, (int)geometry.LineHeight, adornmentColor);
        }

        #region Private Members

        private UIElement GetAdornmentElement(Point startPoint, Point endPoint, int lineHeight, Color foreground)
        {
            var path = new Path();

            // Create line.
            var geometry = GetGeometry(startPoint, endPoint, lineHeight);

            // Draw the line
            if (geometry != null)
            {
                // Freezing makes the geometry read-only, so WPF does not have to track changes to
                // it.
                geometry.Freeze();
                path.Data = geometry;
                path.Stroke = new SolidColorBrush(foreground);
                path.StrokeThickness = 3;
                path.StrokeMiterLimit = 1;
                path.SnapsToDevicePixels = true;
                path.RenderTransformOrigin = new Point(0, 0);
            }

            // Return line.
            return path;
        }

        /// <summary>
        /// The "PathGeometry" contains the coordinates of the line to be drawn on the screen.
        /// </summary>
        private PathGeometry GetGeometry(Point startPoint, Point endPoint, int lineHeight)
        {
            startPoint = new Point(startPoint.X, startPoint.Y);
            endPoint = new Point(endPoint.X, endPoint.Y);

            //// Create specified line.
            var currentLine = new PathGeometry();

            var rectFigure = new PathFigure();

            // Draw line.
            var lineTwo = new LineSegment(new Point(endPoint.X, startPoint.Y + lineHeight), true);

            rectFigure.StartPoint = CreatePoint(startPoint.X, startPoint.Y + lineHeight);
            rectFigure.Segments.Add(lineTwo);

            currentLine.Figures.Add(rectFigure);

            return currentLine;
        }

        /// <summary>
        /// Math.Round rounds halves to even, so 10.5 becomes 10. Only the figure's start point goes
        /// through this method.
        /// </summary>
        private Point CreatePoint(double x, double y)
        {
            return new Point(Math.Round(x), Math.Round(y));
        }

        #endregion
    }
}

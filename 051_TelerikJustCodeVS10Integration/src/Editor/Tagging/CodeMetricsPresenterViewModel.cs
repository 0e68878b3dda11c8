/*
 * Carries read-only display data for one code measurement hint. The constructor also builds the
 * label of the command that turns the hint off, so a codeMetric of "Complexity" gives "Disable
 * Complexity".
 */
using System.Windows.Media;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class CodeMetricsPresenterViewModel
    {
        public Brush ForegroundBrush { get; private set; }

        public double FontSize { get; private set; }

        public string CodeMetric { get; private set; }

        public string DisableCodeMetricCommandName { get; private set; }

        public string Text { get; private set; }

        public CodeMetricsPresenterViewModel(Brush foregroundBrush, string codeMetric, double fontSize, string text)
        {
            this.ForegroundBrush = foregroundBrush;
            this.CodeMetric = codeMetric;
            this.DisableCodeMetricCommandName = string.Format("Disable {0}", this.CodeMetric);
            this.FontSize = fontSize;
            this.Text = text;
        }
    }
}

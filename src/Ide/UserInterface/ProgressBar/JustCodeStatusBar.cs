/*
 * Builds its visual tree in code: a dock panel holds the busy dot and exceptions mark on the
 * right, and a grid filling the rest lays the message over the progress bar. Most properties are
 * thin wrappers that read or write those child elements directly. HasErrors and the text and
 * progress colour properties instead keep their own fields and rebuild both brushes through
 * UpdateColors on each set. ProgressBarService has to be set from outside for the double click to
 * reach the error list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfProgressBar = System.Windows.Controls.ProgressBar;

namespace Telerik.JustCode.UserInterface.ProgressBar
{
    /// <summary>
    /// The product's strip in the IDE's status bar: the message over a bar filled to the progress (0 to 1)
    /// with a gradient from the start to the end colour, the message in the end colour while there are
    /// errors, a mark while exceptions wait to be reported, and a busy dot whose tool tip tells the
    /// engine's activity. A double click opens the error list through the progress bar service.
    /// </summary>
    public class JustCodeStatusBar : UserControl
    {
        /// <summary>
        /// The range 0 to 1 makes Progress a fraction, so 0.25 fills a quarter; the transparent
        /// background and zero border leave only the filled part visible.
        /// </summary>
        private readonly WpfProgressBar bar = new WpfProgressBar { Minimum = 0, Maximum = 1, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
        private readonly TextBlock message = new TextBlock { Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly TextBlock exceptions = new TextBlock { Text = "!", FontWeight = FontWeights.Bold, Foreground = Brushes.Red, Margin = new Thickness(2, 0, 2, 0), Visibility = Visibility.Collapsed, ToolTip = "Exceptions wait to be reported." };
        /// <summary>
        /// Stays collapsed until IsBusy is set; its tool tip comes from BusyTooltip.
        /// </summary>
        private readonly TextBlock busy = new TextBlock { Text = "\u25CF", Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
        /// <summary>
        /// Defaults: the system text colour, and a gradient from transparent to green.
        /// </summary>
        private Color textColor = SystemColors.ControlTextColor;
        private Color progressStartColor = Colors.Transparent;
        private Color progressEndColor = Colors.Green;
        private bool hasErrors;

        public JustCodeStatusBar()
        {
            var panel = new DockPanel();
            // Right-docked children are placed from the right edge in the order added, so the busy
            // dot is outermost and the exceptions mark sits to its left.
            DockPanel.SetDock(this.busy, Dock.Right);
            DockPanel.SetDock(this.exceptions, Dock.Right);
            panel.Children.Add(this.busy);
            panel.Children.Add(this.exceptions);
            var grid = new Grid();
            grid.Children.Add(this.bar);
            // Added after the bar, the message is drawn on top of it in the same grid cell.
            grid.Children.Add(this.message);
            // Added last, the grid takes the remaining width, since a dock panel's last child
            // fills by default.
            panel.Children.Add(grid);
            this.Content = panel;
            // Creates the brushes before any colour property is set.
            this.UpdateColors();
        }

        public ProgressBarServiceBase ProgressBarService { get; set; }

        public string Message
        {
            get { return this.message.Text; }
            set { this.message.Text = value; }
        }

        public double Progress
        {
            get { return this.bar.Value; }
            // The bar coerces values into its range, so 1.5 shows a full bar.
            set { this.bar.Value = value; }
        }

        public bool HasErrors
        {
            get { return this.hasErrors; }
            // Reruns UpdateColors so the message switches between the text colour and the end
            // colour.
            set { this.hasErrors = value; this.UpdateColors(); }
        }

        public bool HasExceptions
        {
            get { return this.exceptions.Visibility == Visibility.Visible; }
            set { this.exceptions.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsBusy
        {
            get { return this.busy.Visibility == Visibility.Visible; }
            set { this.busy.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string BusyTooltip
        {
            // Reads back the string the setter stored; null until one is set.
            get { return (string)this.busy.ToolTip; }
            set { this.busy.ToolTip = value; }
        }

        public string StatusToolTip
        {
            get { return (string)this.ToolTip; }
            set { this.ToolTip = value; }
        }

        public Color TextColor
        {
            get { return this.textColor; }
            set { this.textColor = value; this.UpdateColors(); }
        }

        public Color BusyIndicatorColor
        {
            get { return ((SolidColorBrush)this.busy.Foreground).Color; }
            // Each set replaces the dot's brush; the getter reads the colour of the current brush.
            set { this.busy.Foreground = new SolidColorBrush(value); }
        }

        public Color ProgressStartColor
        {
            get { return this.progressStartColor; }
            set { this.progressStartColor = value; this.UpdateColors(); }
        }

        public Color ProgressEndColor
        {
            get { return this.progressEndColor; }
            set { this.progressEndColor = value; this.UpdateColors(); }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Without a service the double click does nothing beyond the base handling.
            if (this.ProgressBarService != null)
            {
                this.ProgressBarService.ShowErrorList();
            }
        }

        private void UpdateColors()
        {
            // Angle 0 runs the gradient horizontally, start colour at the left, end colour at the
            // right.
            this.bar.Foreground = new LinearGradientBrush(this.progressStartColor, this.progressEndColor, 0);
            // With the default colours, errors turn the message green; otherwise it uses
            // TextColor.
            this.message.Foreground = new SolidColorBrush(this.hasErrors ? this.progressEndColor : this.textColor);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.InfoStripeBar
{
    /// <summary>
    /// The stripe beside the editor's vertical scroll bar: a mark for each error (red) and warning (gold) underlining
    /// of the view model's file, at the height of its line in the whole file. A click on a mark highlights its
    /// underlining in the editor.
    /// </summary>
    public class InfoStripeBarView : FrameworkElement, IDisposable
    {
        private const double MarkHeight = 3;

        private readonly List<KeyValuePair<Rect, EditorUnderlining>> marks = new List<KeyValuePair<Rect, EditorUnderlining>>();
        private IInfoStripeBarViewModel viewModel;

        public InfoStripeBarView()
        {
            this.Width = 10;
        }

        /// <summary>
        /// Whether the view has a view model.
        /// </summary>
        public bool IsSetUp
        {
            get { return this.viewModel != null; }
        }

        public void Initialize(IInfoStripeBarViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.UnderliningsChanged += this.ViewModelUnderliningsChanged;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Lets the view model go (it is disposed) and clears the marks.
        /// </summary>
        public void Reset()
        {
            if (this.viewModel != null)
            {
                this.viewModel.UnderliningsChanged -= this.ViewModelUnderliningsChanged;
                var disposable = this.viewModel as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }

                this.viewModel = null;
            }

            this.InvalidateVisual();
        }

        public void Dispose()
        {
            this.Reset();
        }

        private void ViewModelUnderliningsChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(this.InvalidateVisual));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            this.marks.Clear();
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(this.RenderSize));
            if (this.viewModel == null)
            {
                return;
            }

            double lineHeight = this.ActualHeight / Math.Max(1, this.viewModel.LineCount);
            IEnumerable<EditorUnderlining> underlinings = this.viewModel.GetUnderlinings().Values.SelectMany(u => u).Where(u => u.IsError || u.IsWarning);
            foreach (EditorUnderlining underlining in underlinings.OrderBy(u => u.IsError))
            {
                CodeSpan span = this.viewModel.GetUnderliningCodeSpan(underlining);
                var mark = new Rect(1, Math.Max(0, span.StartLine - 1) * lineHeight, Math.Max(0, this.ActualWidth - 2), MarkHeight);
                drawingContext.DrawRectangle(underlining.IsError ? Brushes.Red : Brushes.Gold, null, mark);
                this.marks.Add(new KeyValuePair<Rect, EditorUnderlining>(mark, underlining));
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            var hit = this.marks.LastOrDefault(m => m.Key.Top - 1 <= point.Y && point.Y <= m.Key.Bottom + 1);
            if (hit.Value != null && this.viewModel != null)
            {
                this.viewModel.HighlightUnderlining(hit.Value);
                e.Handled = true;
            }
        }
    }
}

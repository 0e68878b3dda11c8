/*
 * Stand-in for the colour editor of the maker's WPF control suite, which is not available here: a
 * text box that shows the selected colour as #AARRGGBB and takes a colour typed in that form or by name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadColorEditor : TextBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(RadColorEditor),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public Color SelectedColor
        {
            get { return (Color)this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            try
            {
                var color = (Color)ColorConverter.ConvertFromString(this.Text);
                if (color != this.SelectedColor)
                {
                    this.SelectedColor = color;
                }
            }
            catch (FormatException)
            {
            }
        }

        private static void OnSelectedColorChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var editor = (RadColorEditor)element;
            string text = e.NewValue.ToString();
            if (editor.Text != text)
            {
                editor.Text = text;
            }
        }
    }
}

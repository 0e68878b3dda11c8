/*
 * Holds the application's theme colours as dependency properties on a lazily created singleton,
 * one per thread, so XAML can bind to them and code can set them through ordinary properties. Each
 * accessor goes through GetValue and SetValue. For eight of the colours, a static change callback
 * copies the new value onto ModernPalette.Palette, which the modern theme's controls draw from.
 * PrimaryBackgroundColor, SecondaryBackgroundColor and SecondaryForegroundColor have no callback,
 * so they are stored and bindable but never forwarded. WPF runs a change callback only when the
 * effective value actually changes, so ModernPalette is untouched until a colour is set to
 * something different from its current value.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.UserInterface.Theme
{
    public class ThemePalette : DependencyObject
    {
        /// <summary>
        /// ThreadStatic gives every thread its own copy of this field, so each thread that reads
        /// Instance gets a separate palette. This matches DependencyObject, which may only be used
        /// from the thread that created it. A colour set through one thread's palette is not
        /// visible through another thread's instance.
        /// </summary>
        [ThreadStatic]
        private static ThemePalette instance;

        #region dependency properties

        /// <summary>
        /// Transparent is only the starting value, and the callback does not run for it. Nothing is
        /// pushed to ModernPalette until BasicColor is assigned a different colour, and assigning
        /// the same colour twice runs the callback once.
        /// </summary>
        public static readonly DependencyProperty BasicColorProperty =
            DependencyProperty.Register("BasicColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnBasicColorChanged));

        public static readonly DependencyProperty MainColorProperty =
            DependencyProperty.Register("MainColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnMainColorChanged));

        public static readonly DependencyProperty MarkerColorProperty =
            DependencyProperty.Register("MarkerColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnMarkerColorChanged));

        public static readonly DependencyProperty AccentColorProperty =
            DependencyProperty.Register("AccentColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnAccentColorChanged));

        public static readonly DependencyProperty StrongColorProperty =
            DependencyProperty.Register("StrongColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnStrongColorChanged));

        public static readonly DependencyProperty ValidationColorProperty =
            DependencyProperty.Register("ValidationColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnValidationColorChanged));

        /// <summary>
        /// Registered with empty metadata, so the default is default(Color) rather than
        /// Colors.Transparent and there is no change callback; this colour never reaches
        /// ModernPalette.
        /// </summary>
        public static readonly DependencyProperty PrimaryBackgroundColorProperty =
            DependencyProperty.Register("PrimaryBackgroundColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata());

        public static readonly DependencyProperty SecondaryBackgroundColorProperty =
            DependencyProperty.Register("SecondaryBackgroundColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata());

        public static readonly DependencyProperty AlternativeColorProperty =
            DependencyProperty.Register("AlternativeColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnAlternativeColorChanged));

        public static readonly DependencyProperty SelectionForegroundColorProperty =
            DependencyProperty.Register("SelectionForegroundColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent, OnSelectionForegroundColorChanged));

        /// <summary>
        /// Has a Transparent default but no callback, so, like the two background colours, it is
        /// only stored here for bindings and code to read.
        /// </summary>
        public static readonly DependencyProperty SecondaryForegroundColorProperty =
            DependencyProperty.Register("SecondaryForegroundColor", typeof(Color), typeof(ThemePalette), new PropertyMetadata(Colors.Transparent));

        #endregion

        #region property accesors

        /// <summary>
        /// The change callbacks ignore d and write to the static ModernPalette.Palette, so a change
        /// on any thread's instance lands in the same place. The cast cannot fail because the
        /// property is registered with type Color, and WPF rejects values of other types before
        /// this runs.
        /// </summary>
        private static void OnBasicColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.BasicColor = value;
        }

        private static void OnMainColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.MainColor = value;
        }

        private static void OnMarkerColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.MarkerColor = value;
        }

        private static void OnAccentColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.AccentColor = value;
        }

        private static void OnStrongColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.StrongColor = value;
        }

        private static void OnValidationColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.ValidationColor = value;
        }


        private static void OnAlternativeColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.AlternativeColor = value;
        }

        private static void OnSelectionForegroundColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color value = (Color)e.NewValue;

            Telerik.Windows.Controls.ModernPalette.Palette.SelectionForegroundColor = value;
        }

        /// <summary>
        /// Each CLR wrapper only calls GetValue or SetValue. XAML bindings, styles and animations
        /// use the DependencyProperty directly and bypass the wrapper, so logic added here would
        /// not run for them, while the change callbacks run for every change.
        /// </summary>
        public Color BasicColor
        {
            get
            {
                return (Color)GetValue(BasicColorProperty);
            }
            set
            {
                SetValue(BasicColorProperty, value);
            }
        }

        public Color MainColor
        {
            get
            {
                return (Color)GetValue(MainColorProperty);
            }
            set
            {
                SetValue(MainColorProperty, value);
            }
        }

        public Color MarkerColor
        {
            get
            {
                return (Color)GetValue(MarkerColorProperty);
            }
            set
            {
                SetValue(MarkerColorProperty, value);
            }
        }

        public Color AccentColor
        {
            get
            {
                return (Color)GetValue(AccentColorProperty);
            }
            set
            {
                SetValue(AccentColorProperty, value);
            }
        }

        public Color StrongColor
        {
            get
            {
                return (Color)GetValue(StrongColorProperty);
            }
            set
            {
                SetValue(StrongColorProperty, value);
            }
        }

        public Color ValidationColor
        {
            get
            {
                return (Color)GetValue(ValidationColorProperty);
            }
            set
            {
                SetValue(ValidationColorProperty, value);
            }
        }

        /// <summary>
        /// Assigning this changes nothing outside this object, because the property has no change
        /// callback.
        /// </summary>
        public Color PrimaryBackgroundColor
        {
            get
            {
                return (Color)GetValue(PrimaryBackgroundColorProperty);
            }
            set
            {
                SetValue(PrimaryBackgroundColorProperty, value);
            }
        }

        public Color SecondaryBackgroundColor
        {
            get
            {
                return (Color)GetValue(SecondaryBackgroundColorProperty);
            }
            set
            {
                SetValue(SecondaryBackgroundColorProperty, value);
            }
        }

        public Color AlternativeColor
        {
            get
            {
                return (Color)GetValue(AlternativeColorProperty);
            }
            set
            {
                SetValue(AlternativeColorProperty, value);
            }
        }

        public Color SelectionForegroundColor
        {
            get
            {
                return (Color)GetValue(SelectionForegroundColorProperty);
            }
            set
            {
                SetValue(SelectionForegroundColorProperty, value);
            }
        }

        public Color SecondaryForegroundColor
        {
            get
            {
                return (Color)GetValue(SecondaryForegroundColorProperty);
            }
            set
            {
                SetValue(SecondaryForegroundColorProperty, value);
            }
        }
        #endregion

        #region singleton
        /// <summary>
        /// Creates the palette lazily on the first access from each thread; the null check needs no
        /// lock because the field is per thread. Reading Instance on a worker thread therefore
        /// builds a separate palette owned by that thread, yet its setters still forward to
        /// ModernPalette.
        /// </summary>
        public static ThemePalette Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThemePalette();
                }

                return instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to obtain a palette.
        /// </summary>
        private ThemePalette()
        {
        }
        #endregion
    }
}

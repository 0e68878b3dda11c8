/*
 * Control for one blank-lines option. It exposes bindable dependency properties for the option
 * name, the modified flag, the lowest and highest allowed counts, the change step, a nullable
 * value and the list of sub-options. There is no logic here beyond the registrations and their
 * wrappers. The XAML and bindings read and write these values through the WPF property system.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.JustCode.CodeSytleSettingsUI.BlankLines
{
    public partial class BlankLinesCodeStyleOptionView : UserControl
    {
        public static readonly DependencyProperty OptionNameProperty =
            DependencyProperty.Register("OptionName", typeof(string), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(null));

        public string OptionName
        {
            // The wrapper only calls GetValue and SetValue. Bindings and styles set the dependency
            // property directly, so code added to these setters would not run for them.
            get { return (string)GetValue(OptionNameProperty); }
            set { SetValue(OptionNameProperty, value); }
        }

        public static readonly DependencyProperty IsModifiedProperty =
            DependencyProperty.Register("IsModified", typeof(bool), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(false));

        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            set { SetValue(IsModifiedProperty, value); }
        }

        public static readonly DependencyProperty MinBlankLinesAllowedProperty =
            DependencyProperty.Register("MinBlankLinesAllowed", typeof(int), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(default(int)));

        /// <summary>
        /// The lowest count is stored as given. This class does not clamp it or check it against
        /// the highest count.
        /// </summary>
        public int MinBlankLinesAllowed
        {
            get { return (int)GetValue(MinBlankLinesAllowedProperty); }
            set { SetValue(MinBlankLinesAllowedProperty, value); }
        }

        public static readonly DependencyProperty MaxBlankLinesAllowedProperty =
            DependencyProperty.Register("MaxBlankLinesAllowed", typeof(int), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(default(int)));

        /// <summary>
        /// The highest count is stored as given, with no check that it is at least the lowest
        /// count.
        /// </summary>
        public int MaxBlankLinesAllowed
        {
            get { return (int)GetValue(MaxBlankLinesAllowedProperty); }
            set { SetValue(MaxBlankLinesAllowedProperty, value); }
        }

        public static readonly DependencyProperty BlankLinesChangeStepProperty =
            DependencyProperty.Register("BlankLinesChangeStep", typeof(int), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(default(int)));

        /// <summary>
        /// The step is stored as given. Nothing here rejects zero or negative steps.
        /// </summary>
        public int BlankLinesChangeStep
        {
            get { return (int)GetValue(BlankLinesChangeStepProperty); }
            set { SetValue(BlankLinesChangeStepProperty, value); }
        }

        public static readonly DependencyProperty BasicOptionProperty =
            DependencyProperty.Register("BasicOption", typeof(double?), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(null));

        /// <summary>
        /// Nullable, so the bound control can show no value at all.
        /// </summary>
        public double? BasicOption
        {
            get { return (double?)GetValue(BasicOptionProperty); }
            set { SetValue(BasicOptionProperty, value); }
        }

        public static readonly DependencyProperty OptionsProperty =
            DependencyProperty.Register("Options", typeof(IEnumerable<BlankLinesOptionViewModel>), typeof(BlankLinesCodeStyleOptionView), new PropertyMetadata(null));

        /// <summary>
        /// The property system only sees a new collection being assigned. Items added to an
        /// existing collection that is not observable do not update the view.
        /// </summary>
        public IEnumerable<BlankLinesOptionViewModel> Options
        {
            get { return (IEnumerable<BlankLinesOptionViewModel>)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        public BlankLinesCodeStyleOptionView()
        {
            InitializeComponent();
        }
    }
}

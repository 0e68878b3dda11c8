/*
 * Holds the Less formatter's blank-line options after rules or mixins, after property declarations
 * and after variable declarations. Each option is a pair of min/max ranges, chosen by whether the
 * next construct is similar. Each value sits in a private field excluded from serialization and is
 * exposed through a DataMember property. That property's setter first clamps every bound into 0 to
 * 100 and then keeps each minimum at or below its maximum, so values set by deserialization or by
 * the base class's reflection setter are coerced before being stored.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.General.BlankLines;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.Less
{
    [DataContract(Namespace = "")]
    public class LessFormatterBlankLineSettings : IStandardDiffMergeStrategy
    {

        public const string BlankLinesGroupName = "Blank Lines";
        private const int MinBlankLinesAllowed = 0;
        private const int MaxBlankLinesAllowed = 100;
        private const int BlankLinesChangeStep = 1;

        /// <summary>
        /// The complex option converts implicitly to the wrapper type; these field defaults bypass
        /// the setter and so are not coerced.
        /// </summary>
        [IgnoreDataMember]
        BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterRule = new ComplexBlankLinesCodeStyleOption(
            new SimpleBlankLinesCodeStyleOption("If next construct is a rule / mixin", 0, 1),
            new SimpleBlankLinesCodeStyleOption("If next construct is not a rule / mixin", 1, 1));

        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", BlankLinesGroupName, "Blank lines after rule / mixin", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        [DataMember(EmitDefaultValue = false)]
        public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterRule
        {
            get
            {
                return blankLinesAfterRule;
            }
            set
            {
                // Coercion changes the incoming object in place before it is stored, so the
                // caller's instance sees the clamped values; a null value is stored unchanged.
                ValidateAndCoerce(value);
                blankLinesAfterRule = value;
            }
        }

        /// <summary>
        /// Same layout as the rule option, applied to property declarations.
        /// </summary>
        [IgnoreDataMember]
        BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterDeclaration = new ComplexBlankLinesCodeStyleOption(
            new SimpleBlankLinesCodeStyleOption("If next construct is a property declaration", 0, 0),
            new SimpleBlankLinesCodeStyleOption("If next construct is not a property declaration", 0, 1));

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", BlankLinesGroupName, "Blank lines after property declaration", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterDeclaration
        {
            get
            {
                return blankLinesAfterDeclaration;
            }
            set
            {
                ValidateAndCoerce(value);
                blankLinesAfterDeclaration = value;
            }
        }

        [IgnoreDataMember]
        BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterVariableDeclaration = new ComplexBlankLinesCodeStyleOption(
            new SimpleBlankLinesCodeStyleOption("If next construct is a variable declaration", 0, 0),
            new SimpleBlankLinesCodeStyleOption("If next construct is not a variable declaration", 0, 1));

        [DataMember(EmitDefaultValue = false)]
        [NumericCodeStyleOptionUIMetadata("LessCodeStyles", BlankLinesGroupName, "Blank lines after variable declaration", AllowEmptyPreview = true,
            MinValue = (double)MinBlankLinesAllowed, MaxValue = (double)MaxBlankLinesAllowed,
            ChangeStep = (double)BlankLinesChangeStep)]
        public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterVariableDeclaration
        {
            get
            {
                return blankLinesAfterVariableDeclaration;
            }
            set
            {
                ValidateAndCoerce(value);
                blankLinesAfterVariableDeclaration = value;
            }
        }

        /// <summary>
        ///  This method makes sure the value is not less than zero and not greater than the maximum allowed.
        /// </summary>
        private void ValidateAndCoerce(IntSettingsOption value)
        {
            // For example, -3 becomes 0 and 150 becomes 100.
            if (value == null) return;

            if (value.Value < MinBlankLinesAllowed)
            {
                value.Value = MinBlankLinesAllowed;
                return;
            }

            if (value.Value > MaxBlankLinesAllowed)
            {
                value.Value = MaxBlankLinesAllowed;
            }
        }

        private void ValidateAndCoerce(SimpleBlankLinesCodeStyleOption value)
        {
            if (value == null) return;
            // The bounds are clamped separately, passed to the part's Update and only then
            // compared; for min 150 and max -1 the clamps give 100 and 0, and the final check
            // lowers min to 0.
            IntSettingsOption min = value.MinBlankLinesAfter, max = value.MaxBlankLinesAfter;
            ValidateAndCoerce(min);
            ValidateAndCoerce(max);
            value.Update(min, max);
            // A minimum above the maximum is lowered to it and the maximum is never raised, so min
            // 5 with max 2 ends as 2 to 2.
            if (value.MinBlankLinesAfter > value.MaxBlankLinesAfter)
                value.MinBlankLinesAfter = value.MaxBlankLinesAfter;
        }

        /// <summary>
        /// Coerces both ranges of the complex option; the wrapper must hold a non-null Value
        /// because its parts are read directly.
        /// </summary>
        private void ValidateAndCoerce(BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> value)
        {
            if (value == null) return;
            ValidateAndCoerce(value.Value.BlankLinesAfterIfNextConstructIsSimilar);
            ValidateAndCoerce(value.Value.BlankLinesAfterIfNextConstructIsDifferent);
        }
    }
}

/*
 * Holds the C# formatter's blank-line settings: four learnable on/off options and fourteen numeric
 * options, each exposed as a data-contract property over a private field that carries its default.
 * Every numeric setter runs its value through a ValidateAndCoerce overload before storing it, so
 * values set from the UI or during deserialization are clamped in place to the range 0 to 100.
 * Complex options hold two nested settings, one for when the next construct is similar and one for
 * when it differs, and are checked by passing each through ValidateAndCoerce. Simple options clamp
 * their minimum and maximum and then lower the minimum to the maximum if it is larger. The same
 * range constants feed the UI metadata attributes, so the editor's limits and the clamp agree.
 */
namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
	using System.ComponentModel.Composition;
	using System.Runtime.Serialization;

	using Telerik.JustCode.Settings;
	using Telerik.JustCode.Settings.Options;
	using Telerik.JustCode.CodeStyleSettings.General;
	using Telerik.JustCode.CodeStyleSettings.General.BlankLines;

	#region C#

	#region Formatter

	#region Blank Lines Settings

	/// <summary>
	/// Only the DataMember properties are serialized, and the backing fields are marked
	/// IgnoreDataMember, so deserialized values arrive through the setters and get the same
	/// clamping as values set in code.
	/// </summary>
	[DataContract(Namespace = "")]
	public class CSharpFormatterBlankLineSettings : IStandardDiffMergeStrategy
	{
		/// <summary>
		/// Public so every option attribute in this class, and any code that groups options by
		/// name, uses one group label.
		/// </summary>
		public const string BlankLinesGroupName = "Blank Lines";

		/// <summary>
		/// Lower bound for every blank-line count; used both by the
		/// NumericCodeStyleOptionUIMetadata attributes and by the IntSettingsOption clamp, so
		/// changing it moves both together.
		/// </summary>
		private const int MinBlankLinesAllowed = 0;

		/// <summary>
		/// Upper bound shared by the UI metadata and the clamp; a value of 250 is stored as 100.
		/// </summary>
		private const int MaxBlankLinesAllowed = 100;

		/// <summary>
		/// Increment the UI uses when stepping a numeric option up or down; it plays no part in
		/// validation.
		/// </summary>
		private const int BlankLinesChangeStep = 1;

		/// <summary>
		/// EmitDefaultValue = false means a null option is left out of the serialized output rather
		/// than written as an empty element.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Keep max blank lines in code to 1", AllowEmptyPreview = true)]
		public LearnableBoolCodeStyleOption RemoveExtraLines
		{
			get { return this.removeExtraLines; }
			set { this.removeExtraLines = value; }

		}

		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "An open brace should not be followed by a blank line", AllowEmptyPreview = true)]
		public LearnableBoolCodeStyleOption OpeningBraceNoEmptyLine
		{
			get { return this.openingBraceNoEmptyLine; }
			set { this.openingBraceNoEmptyLine = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "A closing brace should not be preceded by a blank line", AllowEmptyPreview = true)]
		public LearnableBoolCodeStyleOption ClosingBraceNoEmptyLine
		{
			get { return this.closingBraceNoEmptyLine; }
			set { this.closingBraceNoEmptyLine = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[CodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Place blank line after break in switch statement", AllowEmptyPreview = true)]
		public LearnableBoolCodeStyleOption BlankLineAfterBreakInsideSwitchStatement
		{
			get { return this.blankLineAfterBreakInsideSwitchStatement; }
			set { this.blankLineAfterBreakInsideSwitchStatement = value; }
		}

		/// <summary>
		/// The setter validates before assigning, so the stored option already holds coerced
		/// numbers; a null value skips validation and is stored as null.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Fields", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterField
		{
			get { return this.blankLinesAfterField; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterField = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Events", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterEvent
		{
			get { return this.blankLinesAfterEvent; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterEvent = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Auto-implemented properties", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterAutoImplementedProperty
		{
			get { return this.blankLinesAfterAutoImplementedProperty; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterAutoImplementedProperty = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Properties", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterProperty
		{
			get { return this.blankLinesAfterProperty; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterProperty = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Indexers", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterIndexer
		{
			get { return this.blankLinesAfterIndexer; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterIndexer = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Methods, Constructors and Destructors", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterMethodConstructorAndDestructor
		{
			get { return this.blankLinesAfterMethodConstructorAndDestructor; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterMethodConstructorAndDestructor = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Delegates", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterDelegate
		{
			get { return this.blankLinesAfterDelegate; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterDelegate = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Types (Classes, Structs, Enums, Interfaces) and Namespaces", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterTypeAndNamespace
		{
			get { return this.blankLinesAfterTypeAndNamespace; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterTypeAndNamespace = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after Using directives", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> BlankLinesAfterUsingDirective
		{
			get { return this.blankLinesAfterUsingDirective; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterUsingDirective = value; }
		}

		/// <summary>
		/// From here on the options are simple ones, with a single minimum and maximum and no split
		/// between a similar and a different next construct.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after File header", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> BlankLinesAfterFileHeader
		{
			get { return this.blankLinesAfterFileHeader; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterFileHeader = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines before '#region' directive", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> BlankLinesBeforeRegionDirective
		{
			get { return this.blankLinesBeforeRegionDirective; }
			set { this.ValidateAndCoerce(value); this.blankLinesBeforeRegionDirective = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines after '#region' directive", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> BlankLinesAfterRegionDirective
		{
			get { return this.blankLinesAfterRegionDirective; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterRegionDirective = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "Blank lines before '#endregion' directive", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> BlankLinesBeforeEndregionDirective
		{
			get { return this.blankLinesBeforeEndregionDirective; }
			set { this.ValidateAndCoerce(value); this.blankLinesBeforeEndregionDirective = value; }
		}

		[DataMember(EmitDefaultValue = false)]
		[NumericCodeStyleOptionUIMetadata("C#CodeStyles", BlankLinesGroupName, "BlankLines after '#endregion' directive", AllowEmptyPreview = true, MinValue = MinBlankLinesAllowed, MaxValue = MaxBlankLinesAllowed, ChangeStep = BlankLinesChangeStep)]
		public BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> BlankLinesAfterEndregionDirective
		{
			get { return this.blankLinesAfterEndregionDirective; }
			set { this.ValidateAndCoerce(value); this.blankLinesAfterEndregionDirective = value; }
		}

		/// <summary>
		/// Clamps one integer option into the allowed range by writing the bound back into the same
		/// object, so the caller's instance is changed rather than replaced. Example: -3 becomes 0,
		/// 250 becomes 100, 5 is left alone. A null option is ignored.
		/// </summary>
		private void ValidateAndCoerce(IntSettingsOption value)
		{
			if (value == null)
			{
				return;
			}

			// The two checks return early because a value below the minimum cannot also be above
			// the maximum once it has been set to 0.
			if (value.Value < MinBlankLinesAllowed)
			{
				value.Value = MinBlankLinesAllowed;
				return;
			}

			if (value.Value > MaxBlankLinesAllowed)
			{
				value.Value = MaxBlankLinesAllowed;
				return;
			}
		}

		/// <summary>
		/// Coerces a simple option's two bounds and then orders them. Example: a minimum of -2 and
		/// a maximum of 150 become 0 and 100; a minimum of 7 and a maximum of 3 pass the clamp
		/// unchanged and the minimum is then lowered to 3.
		/// </summary>
		private void ValidateAndCoerce(BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> value)
		{
			if (value == null)
			{
				return;
			}

			// The bounds are read into locals so each can be clamped in place before being handed
			// back through Update.
			IntSettingsOption min = value.Value.MinBlankLinesAfter, max = value.Value.MaxBlankLinesAfter;
			this.ValidateAndCoerce(min);
			this.ValidateAndCoerce(max);
			// Update runs after both clamps, so the ordering check below compares values that are
			// already within range.
			value.Value.Update(min, max);

			// Runs after clamping, so when both inputs exceed 100 they become equal at 100 and no
			// adjustment is needed.
			if (value.Value.MinBlankLinesAfter > value.Value.MaxBlankLinesAfter)
			{
				value.Value.MinBlankLinesAfter = value.Value.MaxBlankLinesAfter;
			}
		}

		/// <summary>
		/// A complex option holds no numbers of its own; validating it means passing each of its
		/// two nested settings back through ValidateAndCoerce, so both branches end up clamped and
		/// ordered.
		/// </summary>
		private void ValidateAndCoerce(BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> value)
		{
			if (value == null)
			{
				return;
			}

			this.ValidateAndCoerce(value.Value.BlankLinesAfterIfNextConstructIsSimilar);
			this.ValidateAndCoerce(value.Value.BlankLinesAfterIfNextConstructIsDifferent);
		}

		#region fields

		/// <summary>
		/// The learnable options are initialized from plain bool literals, which relies on a
		/// conversion from bool to LearnableBoolCodeStyleOption.
		/// </summary>
		[IgnoreDataMember]
		private LearnableBoolCodeStyleOption removeExtraLines = true;
			
		[IgnoreDataMember]
		private LearnableBoolCodeStyleOption openingBraceNoEmptyLine = true;
		
		[IgnoreDataMember]
		private LearnableBoolCodeStyleOption closingBraceNoEmptyLine = true;
		
		/// <summary>
		/// This is the only one of the four on/off options that defaults to false, so the formatter
		/// adds no blank line after a break in a switch unless the option is turned on.
		/// </summary>
		[IgnoreDataMember]
		private LearnableBoolCodeStyleOption blankLineAfterBreakInsideSwitchStatement = false;

		#region blankLinesCodeStyleOption

		/// <summary>
		/// The complex default is built from two SimpleBlankLinesCodeStyleOption instances.
		/// Assigning a ComplexBlankLinesCodeStyleOption to this field relies on a conversion to the
		/// generic wrapper. Going by their labels, the first nested setting applies when the next
		/// construct is also a field and the second applies otherwise.
		/// </summary>
		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterField = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is a field", 0, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not a field", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterEvent = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is an event", 0, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not an event", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterAutoImplementedProperty = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is an auto-implemented property", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not an auto-implemented property", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterProperty = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is a property", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not a property", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterIndexer = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is an indexer", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not an indexer", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterMethodConstructorAndDestructor = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is Method, Constructor or Destructor", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not Method, Constructor or Destructor", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterDelegate = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is a delegate", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not a delegate", 1, 1));

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterTypeAndNamespace = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is a type or namespace", 1, 1),
				new SimpleBlankLinesCodeStyleOption("If next construct is not a type or namespace", 1, 1));

		/// <summary>
		/// Both numbers in the first nested setting are 0, so by default consecutive using
		/// directives are not separated by blank lines, while the next construct of another kind
		/// gets one.
		/// </summary>
		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<ComplexBlankLinesCodeStyleOption> blankLinesAfterUsingDirective = new ComplexBlankLinesCodeStyleOption(
				new SimpleBlankLinesCodeStyleOption("If next construct is an using directive", 0, 0),
				new SimpleBlankLinesCodeStyleOption("If next construct is not an using directive", 1, 1));

		/// <summary>
		/// These defaults are given an empty label because a simple option has no similar or
		/// different branch to describe; both numbers are 1.
		/// </summary>
		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> blankLinesAfterFileHeader = new SimpleBlankLinesCodeStyleOption(string.Empty, 1, 1);

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> blankLinesBeforeRegionDirective = new SimpleBlankLinesCodeStyleOption(string.Empty, 1, 1);

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> blankLinesAfterRegionDirective = new SimpleBlankLinesCodeStyleOption(string.Empty, 1, 1);

		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> blankLinesBeforeEndregionDirective = new SimpleBlankLinesCodeStyleOption(string.Empty, 1, 1);

		/// <summary>
		/// Like the other simple defaults, this field bypasses ValidateAndCoerce because it is set
		/// directly, so its initial numbers have to stay within 0 to 100 by hand.
		/// </summary>
		[IgnoreDataMember]
		private BlankLinesCodeStyleOption<SimpleBlankLinesCodeStyleOption> blankLinesAfterEndregionDirective = new SimpleBlankLinesCodeStyleOption(string.Empty, 1, 1);
		#endregion

		#endregion #fields
	}

	#endregion //Blank Lines Settings
	#endregion //Formatter

	#endregion //C#
}

/*
 * Maps integer segment syntax tags to the formatter objects that handle them, and falls back to
 * one shared default formatter for tags with no entry. The constructor builds the whole table once
 * and passes the same model and code formatter to every formatter it creates, so all of them work
 * against state owned by the caller. Callers then resolve a formatter for each segment with a
 * dictionary lookup. No code here changes the table after construction.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;

namespace Telerik.JustCode.Formatter.CSharp
{
    internal class CSCodeSegmentFormatterRepository
    {
        private readonly Model model;
        private readonly CSCodeFormatter formatter;
        /// <summary>
        /// Returned for any tag that has no entry in formatters. It is assigned in
        /// InitializeFormatters, so it holds an object once the constructor finishes.
        /// </summary>
        private CSCodeSegmentFormatter defaultFormatter;
        /// <summary>
        /// Keyed by segment syntax tag. Dictionary.Add throws ArgumentException on a repeated key,
        /// so a tag can be registered only once per build of the table.
        /// </summary>
        private readonly Dictionary<int, CSCodeSegmentFormatter> formatters = new Dictionary<int, CSCodeSegmentFormatter>();

        public CSCodeSegmentFormatterRepository(Model model, CSCodeFormatter formatter)
        {
            // Both fields must be set before InitializeFormatters runs, because every formatter is
            // constructed from them; calling it earlier would hand null to each one.
            this.model = model;
            this.formatter = formatter;
            InitializeFormatters();
        }

        /// <summary>
        /// Resolves the tag with TryGetValue. For example, tag 219 yields the BlockFormatter
        /// registered for it, while a tag with no entry, such as 1000, yields defaultFormatter. The
        /// result is never null, because every stored value and the default are newly constructed
        /// objects.
        /// </summary>
        public CSCodeSegmentFormatter GetCodeSegmentFormatter(int segmentSyntaxTag)
        {
            CSCodeSegmentFormatter segmentFormatter;
            if (formatters.TryGetValue(segmentSyntaxTag, out segmentFormatter))
            {
                return segmentFormatter;
            }
            return defaultFormatter;
        }

        private void InitializeFormatters()
        {
            // Built before the table so the fallback exists for every tag not listed below.
            defaultFormatter = new CSCodeSegmentDefaultFormatter(model, formatter);
            // Emptying the map first lets this method rebuild the table without Add throwing on
            // keys left from an earlier run.
            formatters.Clear();

            formatters.Add(200, new CompilationUnitFormatter(model, formatter));
            formatters.Add(201, new NamespaceDeclarationFormatter(model, formatter));

            // These tags share one formatter type, but the loop creates a separate
            // DeclarationFormatter for every tag instead of sharing one instance.
            foreach (int tag in new[] { 205, 208, 321, 318, 206, 209, 207, 210 })
            {
                formatters.Add(tag, new DeclarationFormatter(model, formatter));
            }

            // A formatter type can be registered under several tags, as with this pair. Each
            // registration gets its own instance that is built from the same model and formatter.
            formatters.Add(320, new DelegateDeclarationFormatter(model, formatter));
            formatters.Add(317, new DelegateDeclarationFormatter(model, formatter));
            formatters.Add(316, new CastOperatorFormatter(model, formatter));
            formatters.Add(315, new CastOperatorFormatter(model, formatter));
            formatters.Add(213, new CastOperatorFormatter(model, formatter));
            formatters.Add(253, new CastExpressionFormatter(model, formatter));
            formatters.Add(313, new PropertyFormatter(model, formatter));
            formatters.Add(215, new ConstructorFormatter(model, formatter));
            formatters.Add(216, new ConstructorFormatter(model, formatter));
            formatters.Add(212, new ConstructorFormatter(model, formatter));
            formatters.Add(262, new ParametersListFormatter(model, formatter));
            formatters.Add(314, new ParametersListFormatter(model, formatter));
            formatters.Add(214, new FieldsFormatter(model, formatter));
            formatters.Add(339, new PropertyFormatter(model, formatter));

            // The loop registers a separate AssignmentFormatter for every listed tag.
            foreach (int tag in new[] { 265, 204, 364, 271 })
            {
                formatters.Add(tag, new AssignmentFormatter(model, formatter));
            }

            formatters.Add(291, new AccessorFormatter(model, formatter));

            // The loop registers a separate ComplexStatementFormatter for every listed tag.
            foreach (int tag in new[] { 278, 284, 226, 223, 221 })
            {
                formatters.Add(tag, new ComplexStatementFormatter(model, formatter));
            }

            formatters.Add(235, new ForStatementFormatter(model, formatter));
            formatters.Add(272, new ForHeaderStatementFormatter(model, formatter));
            formatters.Add(274, new ForHeaderStatementFormatter(model, formatter));
            formatters.Add(239, new ForeachStatementFormatter(model, formatter));
            formatters.Add(276, new FinallyClauseFormatter(model, formatter));
            formatters.Add(275, new CatchClauseFormatter(model, formatter));
            formatters.Add(236, new TryStatementFormatter(model, formatter));
            formatters.Add(222, new IfElseStatementFormatter(model, formatter));
            formatters.Add(231, new DoWhileStatementFormatter(model, formatter));
            formatters.Add(290, new AccessorBodyFormatter(model, formatter));
            formatters.Add(282, new AttributeFormatter(model, formatter));
            formatters.Add(219, new BlockFormatter(model, formatter));
            formatters.Add(202, new NamespaceBodyFormatter(model, formatter));
            formatters.Add(211, new TypeBodyFormatter(model, formatter));
            formatters.Add(252, new ParanthesizedExpressionFormatter(model, formatter));
            formatters.Add(268, new ArgumentsFormatter(model, formatter));
            formatters.Add(323, new ArrayArgumentsFormatter(model, formatter));
            formatters.Add(256, new InfixExpressionFormatter(model, formatter));
            formatters.Add(156, new SemicolumnSpaceAndWrapFormatter(model, formatter));
            formatters.Add(229, new CaseAndDefaultLabelFormatter(model, formatter));
            formatters.Add(230, new CaseAndDefaultLabelFormatter(model, formatter));
            formatters.Add(267, new ArrayInitializerFormatter(model, formatter));
            formatters.Add(363, new ObjectInitializerFormatter(model, formatter));
            formatters.Add(296, new CheckedAndUncheckedStatementFormatter(model, formatter));
            formatters.Add(297, new CheckedAndUncheckedStatementFormatter(model, formatter));
            formatters.Add(233, new SwitchStatementFormatter(model, formatter));
            formatters.Add(232, new MultilineStatementFormatter(model, formatter));
            formatters.Add(349, new LinqExpressionFormatter(model, formatter));
            formatters.Add(350, new LinqClausesFormatter(model, formatter));
            formatters.Add(360, new AnonymousClassFormatter(model, formatter));
            formatters.Add(234, new LabeledStatementFormatter(model, formatter));
            formatters.Add(281, new ConditionalOperatorFormatter(model, formatter));
            formatters.Add(325, new LambdaExpressionFormatter(model, formatter));
            formatters.Add(324, new LambdaExpressionFormatter(model, formatter));
            formatters.Add(264, new ExtendsClauseFormatter(model, formatter));
            formatters.Add(283, new BoundsClauseFormatter(model, formatter));
            formatters.Add(322, new BoundsConstraintClauseFormatter(model, formatter));
            formatters.Add(241, new MethodInvocationFormatter(model, formatter));
            formatters.Add(242, new MethodInvocationFormatter(model, formatter));
            formatters.Add(362, new ArrayImplicitCreationFormatter(model, formatter));
            formatters.Add(258, new ArrayImplicitCreationFormatter(model, formatter));
            formatters.Add(303, new ArrayTypeFormatter(model, formatter));
            formatters.Add(305, new ArrayDimsFormatter(model, formatter));
            formatters.Add(251, new TypeofExpressionFormatter(model, formatter));
            formatters.Add(286, new SizeofExpressionFormatter(model, formatter));
            formatters.Add(279, new TypeParametersFormatter(model, formatter));
            formatters.Add(301, new TypeArgumentsFormatter(model, formatter));
            formatters.Add(244, new FieldAccessFormatter(model, formatter));
            formatters.Add(372, new ObjectCollectionElementInitializerArgumentsFormatter(model, formatter));
            formatters.Add(247, new ConstructorInitializerFormatter(model, formatter));
            formatters.Add(224, new BreakStatementFormatter(model, formatter));
            formatters.Add(158, new DotFormatter(model, formatter));
            // Any tag that is not added by this point falls through to defaultFormatter in
            // GetCodeSegmentFormatter.
            formatters.Add(203, new UsingFormatter(model, formatter));
        }
    }
}

/*
 * Maps numeric syntax tags to the VB segment formatter for nodes with that tag, and falls back to
 * a shared default for any tag not listed. The table is filled once in the constructor, after
 * model and formatter are stored, because every formatter is built from those two values.
 * VBCodeFormatter looks up a formatter here for each node it formats, spaces, breaks into lines,
 * indents or learns from.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters;

namespace Telerik.JustCode.Formatter.VB
{
    internal class VBCodeSegmentFormatterRepository
    {
        /// <summary>
        /// Keyed by syntax tag. Every entry is its own instance, even where several tags use the
        /// same formatter class.
        /// </summary>
        private readonly Dictionary<int, VBCodeSegmentFormatter> formatters = new Dictionary<int, VBCodeSegmentFormatter>();

        private readonly CommonLanguageModel.Core.Model model;
        private readonly VBCodeFormatter formatter;

        /// <summary>
        /// Returned for any tag missing from formatters, so once InitializeFormatters has run, a
        /// lookup yields a formatter for every tag.
        /// </summary>
        private VBCodeSegmentDefaultFormatter defaultFormatter;

        public VBCodeSegmentFormatterRepository(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;
            InitializeFormatters();
        }

        public VBCodeSegmentFormatter GetCodeSegmentFormatter(int segmentSyntaxTag)
        {
            VBCodeSegmentFormatter result;
            // For example, tag 297 returns the ObjectInitializerFormatter instance, while a tag
            // with no entry returns defaultFormatter.
            if (formatters.TryGetValue(segmentSyntaxTag, out result))
            {
                return result;
            }

            return defaultFormatter;
        }

        private void InitializeFormatters()
        {
            // The default is created before the table is filled, so it exists even if an Add below
            // throws.
            defaultFormatter = new VBCodeSegmentDefaultFormatter(model, formatter);

            // Dictionary.Add throws when a tag is added twice, so each tag may appear only once in
            // the list below. Clearing first lets the table be rebuilt without those errors.
            formatters.Clear();
            formatters.Add(340, new CompilationUnitFormatter(model, formatter));
            formatters.Add(341, new NamespaceDeclarationFormatter(model, formatter));
            // Eight tags (345, 350, 347, 318, 348, 351, 349, 352) each get a separate
            // DeclarationFormatter instance.
            formatters.Add(345, new DeclarationFormatter(model, formatter));
            formatters.Add(350, new DeclarationFormatter(model, formatter));
            formatters.Add(347, new DeclarationFormatter(model, formatter));
            formatters.Add(318, new DeclarationFormatter(model, formatter));
            formatters.Add(348, new DeclarationFormatter(model, formatter));
            formatters.Add(351, new DeclarationFormatter(model, formatter));
            formatters.Add(349, new DeclarationFormatter(model, formatter));
            formatters.Add(352, new DeclarationFormatter(model, formatter));
            formatters.Add(357, new SubDeclarationFormatter(model, formatter));
            formatters.Add(358, new FunctionDeclarationFormatter(model, formatter));
            // Tags 359 and 354 both map to ConstructorFormatter, again as two separate instances.
            formatters.Add(359, new ConstructorFormatter(model, formatter));
            formatters.Add(354, new ConstructorFormatter(model, formatter));
            formatters.Add(356, new FieldsFormatter(model, formatter));
            formatters.Add(390, new PropertyFormatter(model, formatter));
            // Ten tags map to AssignmentFormatter, each entry a new instance.
            formatters.Add(344, new AssignmentFormatter(model, formatter));
            formatters.Add(321, new AssignmentFormatter(model, formatter));
            formatters.Add(273, new AssignmentFormatter(model, formatter));
            formatters.Add(265, new AssignmentFormatter(model, formatter));
            formatters.Add(263, new AssignmentFormatter(model, formatter));
            formatters.Add(269, new AssignmentFormatter(model, formatter));
            formatters.Add(271, new AssignmentFormatter(model, formatter));
            formatters.Add(323, new AssignmentFormatter(model, formatter));
            formatters.Add(296, new AssignmentFormatter(model, formatter));
            formatters.Add(436, new AssignmentFormatter(model, formatter));
            formatters.Add(373, new ForStatementFormatter(model, formatter));
            // BlockFormatter serves four tags (360, 342, 353, 290), placed among other entries.
            // Order does not matter for lookups.
            formatters.Add(360, new BlockFormatter(model, formatter));
            formatters.Add(371, new SelectStatementFormatter(model, formatter));
            formatters.Add(342, new BlockFormatter(model, formatter));
            formatters.Add(353, new BlockFormatter(model, formatter));
            formatters.Add(290, new BlockFormatter(model, formatter));
            formatters.Add(268, new ArgumentsFormatter(model, formatter));
            formatters.Add(256, new InfixExpressionFormatter(model, formatter));
            formatters.Add(267, new ArrayInitializerFormatter(model, formatter));
            formatters.Add(258, new AnonymousClassFormatter(model, formatter));
            formatters.Add(297, new ObjectInitializerFormatter(model, formatter));
            formatters.Add(372, new LabeledStatementFormatter(model, formatter));
            // Tags 346 and 317 each get their own DelegateFormatter.
            formatters.Add(346, new DelegateFormatter(model, formatter));
            formatters.Add(317, new DelegateFormatter(model, formatter));
            formatters.Add(400, new EventFormatter(model, formatter));
            formatters.Add(410, new LambdaExpressionFormatter(model, formatter));
        }
    }
}

using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters;

namespace Telerik.JustCode.Formatter.Css
{
    internal class CssCodeSegmentFormatterRepository
    {
        private readonly Model model;
        private readonly CssCodeFormatter formatter;

        private CssCodeSegmentFormatter defaultFormatter;
        private readonly Dictionary<int, CssCodeSegmentFormatter> cssFormatters = new Dictionary<int, CssCodeSegmentFormatter>();
        private readonly Dictionary<int, CssCodeSegmentFormatter> lessFormatters = new Dictionary<int, CssCodeSegmentFormatter>();

        public CssCodeSegmentFormatterRepository(Model model, CssCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;
            this.InitializeFormatters();
        }

        private void InitializeFormatters()
        {
            this.defaultFormatter = new CssCodeSegmentDefaultFormatter(this.model, this.formatter);
            
            InitializeCssFormatters();
            InitializeLessFormatters();
        }

        private void InitializeCssFormatters()
        {
            cssFormatters.Clear();

            // RuleSet
            cssFormatters.Add(101, new RuleSetFormatter(this.model, this.formatter));

            // PageRule
            cssFormatters.Add(104, new PageRuleFormatter(this.model, this.formatter));

            // FontFaceRule
            cssFormatters.Add(107, new RuleSetFormatter(this.model, this.formatter)); // share the same formatter with RuleSet since they are formatted exactly in the same way.

            // KeyFramesRule
            cssFormatters.Add(109, new RuleSetFormatter(this.model, this.formatter));  // share the same formatter with RuleSet since they are formatted exactly in the same way.

            // MediaRule
            cssFormatters.Add(105, new MediaRuleFormatter(this.model, this.formatter));

            // Declaration
            cssFormatters.Add(111, new DeclarationFormatter(this.model, this.formatter));

            // Comma
            cssFormatters.Add(184, new CommaFormatter(this.model, this.formatter));

            // CommaInSelector
            cssFormatters.Add(110, new CommaFormatter(this.model, this.formatter)); // share the same formatter with SelectorComma since they are formatted exactly in the same way.

            // MediaList
            cssFormatters.Add(112, new MediaListFormatter(this.model, this.formatter));
        }

        private void InitializeLessFormatters()
        {
            lessFormatters.Clear();

            // RuleSet
            lessFormatters.Add(101, new RuleSetFormatter(this.model, this.formatter));

            // PageRule
            lessFormatters.Add(104, new PageRuleFormatter(this.model, this.formatter));

            // FontFaceRule
            lessFormatters.Add(107, new RuleSetFormatter(this.model, this.formatter)); // share the same formatter with RuleSet since they are formatted exactly in the same way.

            // KeyFramesRule
            lessFormatters.Add(109, new RuleSetFormatter(this.model, this.formatter));  // share the same formatter with RuleSet since they are formatted exactly in the same way.

            // MediaRule
            lessFormatters.Add(105, new MediaRuleFormatter(this.model, this.formatter));

            // Declaration
            lessFormatters.Add(111, new DeclarationFormatter(this.model, this.formatter));

            // Comma
            lessFormatters.Add(184, new CommaFormatter(this.model, this.formatter));

            // CommaInSelector
            lessFormatters.Add(110, new CommaFormatter(this.model, this.formatter)); // share the same formatter with SelectorComma since they are formatted exactly in the same way.

            // MediaList
            lessFormatters.Add(112, new MediaListFormatter(this.model, this.formatter));

            // VariableDeclaration
            lessFormatters.Add(200, new VariableDeclarationFormatter(this.model, this.formatter));

            // Operation
            lessFormatters.Add(187, new OperationFormatter(this.model, this.formatter));

            // InfixExpression
            lessFormatters.Add(188, new InfixExpressionFormatter(this.model, this.formatter));

            // FunctionExpression
            lessFormatters.Add(182, new FunctionExpressionFormatter(this.model, this.formatter));

            // MixinParameters
            lessFormatters.Add(201, new MixinParametersFormatter(this.model, this.formatter));

            // AggregateParameterExpression
            lessFormatters.Add(189, new MixinParameterExpressionFormatter(this.model, this.formatter));

            // MixinGuard
            lessFormatters.Add(202, new MixinGuardFormatter(this.model, this.formatter));

            // SequenceExpression
            lessFormatters.Add(185, new SequenceExpressionFormatter(this.model, this.formatter));
        }

        public CssCodeSegmentFormatter GetCodeSegmentFormatter(bool isLessFormatter, int segmentSyntaxTag)
        {
            CssCodeSegmentFormatter formatter;
            var formatters = isLessFormatter ? lessFormatters : cssFormatters;

            bool isFormatterExists = formatters.TryGetValue(segmentSyntaxTag, out formatter);

            if (isFormatterExists)
            {
                return formatter;
            }

            return this.defaultFormatter;
        }
    }
}

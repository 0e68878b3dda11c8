/*
 * Maps JavaScript syntax tags to the code segment formatters that handle them. The constructor
 * builds one formatter instance per registered tag, all sharing the same model and owning
 * JavaScriptCodeFormatter. GetCodeSegmentFormatter then returns that same instance for every
 * lookup of a tag. Tags without an entry fall back to a single plain
 * JavaScriptCodeSegmentFormatter, so once construction finishes a lookup never returns null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.JavaScriptKeywordFormatters;

namespace Telerik.JustCode.Formatter.JavaScript
{
    internal class JavaScriptCodeSegmentFormatterRepository
    {
        private readonly Model model;
        private readonly JavaScriptCodeFormatter formatter;
        /// <summary>
        /// Keyed by the integer value of JSSyntax. Instances live as long as the repository, so any
        /// state they keep in fields carries over between lookups.
        /// </summary>
        private readonly Dictionary<int, JavaScriptCodeSegmentFormatter> formatters = new Dictionary<int, JavaScriptCodeSegmentFormatter>();
        /// <summary>
        /// Set in InitializeFormatters and returned for every tag missing from formatters.
        /// </summary>
        private JavaScriptCodeSegmentFormatter defaultFormatter;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public JavaScriptCodeSegmentFormatterRepository(Model model, JavaScriptCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;
            this.InitializeFormatters();
        }

        /// <summary>
        /// Example: a tag registered in InitializeFormatters returns its own formatter, while an
        /// unregistered tag returns defaultFormatter.
        /// </summary>
        public JavaScriptCodeSegmentFormatter GetCodeSegmentFormatter(int segmentSyntaxTag)
        {
            JavaScriptCodeSegmentFormatter result;
            if (this.formatters.TryGetValue(segmentSyntaxTag, out result))
            {
                return result;
            }

            return this.defaultFormatter;
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void InitializeFormatters()
        {
            // The default is created before any Add call, so it exists even if a later Add throws.
            this.defaultFormatter = new JavaScriptCodeSegmentFormatter(this.model, this.formatter);

            // Clearing first lets a repeated call rebuild the map without Dictionary.Add throwing
            // on tags already present; within one call each tag may still appear only once.
            this.formatters.Clear();

            this.formatters.Add((int)JSSyntax.CompilationUnit, new CompilationUnitFormatter(this.model, this.formatter));

            // Array and object initializers get separate instances of the same class, so they
            // share no instance fields.
            this.formatters.Add((int)JSSyntax.ArrayInitializer, new ArrayAndObjectInitializerFormatter(this.model, this.formatter));
            this.formatters.Add((int)JSSyntax.ObjectInitializer, new ArrayAndObjectInitializerFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.ArrayArguments, new ArrayArgumentsFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.Block, new BlockFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.CastOperator, new CastOperatorFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.IfStatement, new IfElseStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.DoWhileStatement, new DoWhileStatementFormatter(this.model, this.formatter));
            
            // While and with statements likewise get separate ComplexStatementFormatter instances.
            this.formatters.Add((int)JSSyntax.WhileStatement, new ComplexStatementFormatter(this.model, this.formatter)); 
            this.formatters.Add((int)JSSyntax.WithStatement, new ComplexStatementFormatter(this.model, this.formatter)); 
            
            this.formatters.Add((int)JSSyntax.ForStatement, new ForStatementFormatter(this.model, this.formatter));
            
            this.formatters.Add((int)JSSyntax.ForeachStatement, new ForeachStatementFormatter(this.model, this.formatter));
            
            this.formatters.Add((int)JSSyntax.Arguments, new ArgumentsFormatter(this.model, this.formatter));
            
            this.formatters.Add((int)JSSyntax.ParametersList, new ParametersListFormatter(this.model, this.formatter));
            
            this.formatters.Add((int)JSSyntax.ParanthesizedExpression, new ParanthesizedExpressionFormatter(this.model, this.formatter));
            
            this.formatters.Add((int)JSSyntax.Assignment, new AssignmentFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.VariablesDeclaration, new VariablesDeclarationFormatter(this.model, this.formatter));

            // Only expression statements map to MultilineStatementFormatter; statements with no
            // entry here use defaultFormatter.
            this.formatters.Add((int)JSSyntax.ExpressionStatement, new MultilineStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.SwitchStatement, new SwitchStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.LabeledStatement, new LabeledStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.CatchClause, new CatchClauseFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.TryStatement, new TryStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.FinallyClause, new FinallyClauseFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.InfixExpression, new InfixExpressionFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.BreakStatement, new BreakStatementFormatter(this.model, this.formatter));

            this.formatters.Add((int)JSSyntax.MemberAccess, new MemberAccessFormatter(this.model, this.formatter));
        }
    }
}

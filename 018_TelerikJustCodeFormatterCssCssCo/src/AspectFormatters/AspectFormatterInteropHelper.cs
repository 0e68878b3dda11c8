/*
 * Adapts the CSS segment formatter to the shared IFormatterHelper contract, so common aspect
 * formatting code can wrap and unwrap node pairs through it. Wrapping and unwrapping go to the
 * segment formatter's EnsureWrapIfNot and EnsureUnwrap, which take the tree and modification
 * maintainer from the operation context. Line unwrapping and empty-line insertion do nothing here.
 * The two static checks tell CSS settings from LESS settings, and both return false for a null
 * context.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters
{
    internal class AspectFormatterInteropHelper : IFormatterHelper<CssBasedLanguagesCodeStyleSettings>
    {
        private readonly CssCodeSegmentFormatter formatter;

        public AspectFormatterInteropHelper(CssCodeSegmentFormatter formatter)
        {
            this.formatter = formatter;
        }

        public void TryUnWrapLine(int line, int destinationLine, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool insertSpaceAfterUnWrap)
        {
            
        }

        public bool WrapNodes(Node node1, Node node2, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Returns whether a line break was inserted, which is false when the nodes already sit
            // on different lines or either one is synthetic.
            return this.formatter.EnsureWrapIfNot(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
        }

        public void UnwrapNodes(Node node1, Node node2, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            this.formatter.EnsureUnwrap(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
        }

        public void AddEmptyLines(Node node1, Node node2, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, uint linesCount)
        { 
        }

        public ushort IndentationSize 
        { 
            get 
            {
                // The interface needs a ushort, so any size above 32767 (UInt16.MaxValue / 2) is
                // reported as 4 instead of being cast: a size of 40000 reports 4, while 8 reports
                // 8.
                if (this.formatter.IndentationSize > UInt16.MaxValue / 2)
                {
                    return 4;
                }

                return (ushort)this.formatter.IndentationSize;
            }
        }

        public static bool IsCssCodeStyleSettings(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return operationContext != null && operationContext.Settings is CssCodeStyleSettings;
        }

        public static bool IsLessCodeStyleSettings(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return operationContext != null && operationContext.Settings is LessCodeStyleSettings;
        }
    }
}

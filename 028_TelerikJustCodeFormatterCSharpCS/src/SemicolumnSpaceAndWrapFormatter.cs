/*
 * Formats a node by giving Operate a set of callbacks that ensure a wrap, remove a wrap or ensure
 * a space between two nodes according to a given option.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Represents a SemicolumnSpaceAndWrapFormatter class which can format Semicolumn code segments.
    /// </summary>
    internal class SemicolumnSpaceAndWrapFormatter : CSCodeSegmentFormatter
    {
        public SemicolumnSpaceAndWrapFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            // Each lambda captures ast and maintainer, so a callback needs only the two nodes and
            // the option.
            var wrapAction = new System.Action<Node, Node, LearnableBoolCodeStyleOption>((node1, node2, option) =>
            {
                this.EnsureWrap(ast, maintainer, node1, node2, option);
            });

            var unWrapAction = new System.Action<Node, Node, LearnableBoolCodeStyleOption>((node1, node2, option) =>
            {
                this.EnsureUnwrap(ast, maintainer, node1, node2, option);
            });

            var spaceAction = new System.Action<Node, Node, LearnableBoolCodeStyleOption>((node1, node2, option) =>
            {
                // EnsureSpace gets false as its last argument for every space this action asks
                // for.
                this.EnsureSpace(ast, maintainer, node1, node2, option, false);
            });

            // Only Wrap, Space and UnWrap are supplied; no new-line action is set.
            var formattingActions = new CSCodeFormattingActions() { Wrap = wrapAction, Space = spaceAction, UnWrap = unWrapAction };

            this.Operate(ast, node, formattingActions);
        }
    }
}

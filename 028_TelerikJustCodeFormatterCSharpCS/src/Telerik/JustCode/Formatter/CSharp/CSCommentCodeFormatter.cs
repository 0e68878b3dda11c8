/*
 * Re-indents block comments whose lines all start with a star, so that each line after the first
 * sits one column past the comment's opening line. FormatAndIndent stores the tree, both
 * maintainers, the spans and the indentation table in fields. It then runs Format, which is empty,
 * and walks the tree recursively from the root. A node outside the indentation area is skipped
 * together with its whole subtree. New entries go into the indentation table that was passed in,
 * and that same table is returned.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.CSharp
{
    [Export(typeof(IFormatter))]
    public class CSCommentCodeFormatter : IFormatter, IPartImportsSatisfiedNotification
    {
		/// <summary>
		/// Syntax tag that Indent compares against to recognize a comment node.
		/// </summary>
		private const int CommentSyntaxTag = 3;

		#region references

		/// <summary>
		/// These fields are overwritten on every FormatAndIndent call, and Indent() reads them, so
		/// they must be set before Indent() runs.
		/// </summary>
		private List<CodeSpan> spans = new List<CodeSpan>();
		private HashtableOfInt<LineIndentation> indentations = new HashtableOfInt<LineIndentation>();
		private SyntaxTree ast;
		private FormatModificationsMaintainer maintainer;
		private IndentationMaintainer indentationMaintainer;
		private int tabSize;
		private bool keepTabs;

		#endregion

		#region Composition

		[Import(AllowDefault = true, AllowRecomposition = true)]
		public Model Model { get; private set; }

		#endregion

		#region Composition import

		public void OnImportsSatisfied()
		{
			// With no Model imported, tabSize stays 0 and keepTabs stays false.
			if (this.Model != null)
			{
				var options = Model.optionscallback.GetVSFormatterOptions();
				this.tabSize = options.CSharpTabSize;
				this.keepTabs = options.CSharpKeepTabs;
			}
		}

		#endregion

        public IEnumerable<string> SupportedLanguages
        {
            get { yield return "C# Comments"; }
        }

	    #region Start Formatter methods

		public HashtableOfInt<LineIndentation> FormatAndIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, HashtableOfInt<LineIndentation> indentations, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
		{
			this.spans = spans;
			this.indentations = indentations;
			this.ast = ast;
			this.maintainer = maintainer;
			this.indentationMaintainer = indentationMaintainer;
			this.Format();
			// Format does nothing, so the whole result comes from Indent.
			return this.Indent();
		}

		public HashtableOfInt<LineIndentation> Indent()
		{
			this.Indent(ast.GetRootNode());
			return this.indentations;
		}

		public void Format()
		{
		}

		public IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
		{
			return null;
		}

		#endregion

		#region implementations

		private void Indent(Node node)
		{
			// Returning here also leaves the node's children unvisited.
			if (IndentationHelper.IsInIndentationArea(node, this.maintainer, this.ast, this.spans))
			{
				if (this.ast.GetSyntaxTag(node) == CommentSyntaxTag && IndentationHelper.AreAllLinesInCommentStartingWithStar(node, this.maintainer, this.ast))
				{
					int startLine = this.maintainer.GetStartLine(this.ast, node);
					int endLine = this.maintainer.GetEndLine(this.ast, node);
					// Worked example: the opening line is at 4 and the next line at 8, so 8 - 4 !=
					// 1 and every following line shifts by 4 + 1 - 8 = -3, ending at 5. If the
					// next line were already at 5, nothing would change.
					int indentation1 = this.indentationMaintainer.GetIndentationForLineFixed(startLine);
					int indentation2 = this.indentationMaintainer.GetIndentationForLineFixed(startLine + 1);
					if (indentation2 - indentation1 != 1)
					{
						// The shift goes into the indentation maintainer for lines startLine+1
						// through endLine, so later lookups see the new values.
						this.indentationMaintainer.UpdateIndentation(startLine + 1, endLine, indentation1 + 1 - indentation2);

						for (int i = startLine + 1; i <= endLine; i++)
						{
							// Empty lines get no entry, so they keep whatever the table already
							// holds.
							if (!maintainer.IsEmptyLine(i, true))
							{
								var lineIndentationObject = this.indentations.Get(i);
								// An entry already stored for the line keeps its KeepTabs choice;
								// otherwise the formatter-wide option applies.
								var localKeepTabs = lineIndentationObject != null ? lineIndentationObject.KeepTabs : this.keepTabs;

								// The new entry replaces any earlier one for the line and fixes
								// its indentation at indentation1 + 1. It is marked non-indentable
								// when the maintainer says the line is not indentable.
								this.indentations.Put(i, new LineIndentation(this, indentation1 + 1, false, !this.indentationMaintainer.IsLineIndentable(i), 500, tabSize, localKeepTabs));
							}
						}
					}
				}

				// Children are visited even after a comment node has been handled.
				int childCount = this.ast.GetChildCount(node);
				for (int i = 0; i < childCount; i++)
				{
					Indent(this.ast.GetChildNode(node, i));
				}
			}
		}

		public void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
		{
		}

		#endregion
	}
}

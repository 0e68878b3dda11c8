/*
 * Base class for language formatters that formats and re-indents either a whole file or only
 * selected line spans of a syntax tree. FormatAndIndent drives the work. Initialize widens the
 * spans to whole lines, loads settings and finds the nodes inside the spans. The UnWrap, Format,
 * Indent and Wrap hooks then run in that order. The resulting per-line indentation array has the
 * lines of excluded nodes blanked and is merged into the caller's hashtable. The spans list and
 * node sets are shared by all steps, and AddLines keeps the spans and the indentation maintainer
 * aligned when lines are inserted or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Utility;

namespace Telerik.JustCode.Formatter.Common
{
	public abstract class CodeFormatter<TSettings> : IFormatter where TSettings : ISharedSettingObject
	{
		#region fields
		protected Model                             model;
		protected SyntaxTree                        ast;
		protected IndentationMaintainer             indentations;
		protected FormatModificationsMaintainer     maintainer;
		/// <summary>
		/// Filled by the maintainer's span query in partial mode. In whole-file mode it stays
		/// empty, and IsNodeInCodeSpans tests textual existence instead.
		/// </summary>
		protected HashSet<Node>                     nodesInCodeSpans;
		/// <summary>
		/// Parents of the topmost nodes of nodesInCodeSpans, or just the tree root when that set is
		/// empty.
		/// </summary>
		protected List<Node>                        rootNodesInCodeSpans;
		protected HashSet<Node>                     nodesInIndentationArea;
		/// <summary>
		/// Starting points for the pre-order walk in RemoveIndentations; built the same way as
		/// rootNodesInCodeSpans.
		/// </summary>
		protected List<Node>                        rootNodesInIndentationArea;
		protected List<IUserSettingsObject>         overriddenSettings;
		#endregion

		#region properties
		public             bool                         FormatWholeFile        { get; protected set; }
		public             FormatOperationContext<TSettings> FormatOperationContext { get; protected set; }
		public abstract    IEnumerable<string>          SupportedLanguages     { get;                  }
		/// <summary>
		/// IsNodeAStringLiteral compares each node's tag with this value. With the base value of
		/// -1, only nodes tagged -1 count as string literals.
		/// </summary>
		protected virtual  int                          StringLiteralSyntaxTag { get { return -1;    } }
		public             IEnumerable<CodeSpan>        CodeSpans              { get { return spans; } }
		public             int                          IndentationSize        { get;      protected set; }
		public             int                          TabSize                { get;      protected set; }
		public             bool                         KeepTabs               { get;      protected set; }
		public             TSettings                    CurrentSettings        { get;      protected set; }
		#endregion

		#region protected fields
		protected List<CodeSpan> spans = new List<CodeSpan>();
		#endregion

		public CodeFormatter()
		{
			this.FormatWholeFile = false;
		}

		#region public methods
		/// <summary>
		/// Initialize must run first because every later step reads the fields it sets. The
		/// indentation array is built only after Wrap, so its length comes from the final line
		/// count.
		/// </summary>
		public virtual HashtableOfInt<LineIndentation> FormatAndIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, HashtableOfInt<LineIndentation> indentationsHashTable, List<CodeSpan> spans,
																	   List<IUserSettingsObject> overriddenSettings)
		{
			this.Initialize(ast, maintainer, indentationMaintainer, spans, overriddenSettings);

			this.UnWrap();
			this.Format();
			this.Indent();
			this.Wrap();

			// The converted array holds one indentation per line, indexed by line number.
			// indentationsHashTable is modified in place, and the same instance is returned.
			HashtableOfInt<LineIndentation> indentations = this.FinishIndentation(this.indentations.ConvertIndentationBlocksToLineIndentations(this.maintainer.FileMaintainer.Lines.Count), indentationsHashTable);

			return indentations;
		}

		public virtual void IndentNode(Node node)
		{
		}
		#endregion

		#region abstract methods
		protected abstract void Format();

		protected abstract void Indent();

		protected abstract void Wrap();
		#endregion

		#region virtual methods
		protected virtual void UnWrap()
		{
		}
		#endregion

		#region private methods
		/// <summary>
		/// maintainer is stored before InitializeCodeSpans because CorrectCodeSpans reads line text
		/// through this.maintainer. Settings are resolved after overriddenSettings is assigned,
		/// because GetSettingsForFile searches that list first.
		/// </summary>
		protected virtual void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
		{
			this.ast = ast;
			this.maintainer = maintainer;

			this.InitializeCodeSpans(ast, maintainer, spans);

			this.indentations = indentationMaintainer;
			this.overriddenSettings = overriddenSettings;

			this.CurrentSettings = GetSettingsForFile<TSettings>(ast.GetFile().GetFilePath());

			this.FormatOperationContext = new FormatOperationContext<TSettings>(ast, maintainer, this.CurrentSettings, indentations);
		}

		/// <summary>
		/// The caller's list is corrected in place and kept as this.spans, so later AddLines calls
		/// edit the caller's list too.
		/// </summary>
		protected void InitializeCodeSpans(SyntaxTree ast, FormatModificationsMaintainer maintainer, List<CodeSpan> spans)
		{
			this.CorrectCodeSpans(spans);

			this.spans = spans;

			// One Full span is enough to switch to whole-file mode. The node sets are left empty,
			// so InitializeRootNodes falls back to the tree root.
			if (this.spans.Any(span => span == CodeSpan.Full))
			{
				this.FormatWholeFile = true;

				this.nodesInCodeSpans = new HashSet<Node>();
				this.nodesInIndentationArea = new HashSet<Node>();
			}
			else
			{
				this.FormatWholeFile = false;

				maintainer.GetNodesInSpansWithDepthFirstOrder(ast, spans, out this.nodesInCodeSpans, out this.nodesInIndentationArea);
			}

			this.InitializeRootNodes();
		}

		/// <summary>
		/// Widens each span to whole lines. The start column becomes the first non-blank character
		/// (1-based) and the end column one past the last character. For example, a first line
		/// "\t\tx = 1;" gives start column 3, and a last line of 12 characters gives end column 13.
		/// </summary>
		protected void CorrectCodeSpans(List<CodeSpan> spans)
		{
			for (int i = 0; i < spans.Count; i++)
			{
				CodeSpan span = spans[i];

				string firstLineCodeSpan = this.maintainer.GetLineContent(span.StartLine);
				string lastLineCodeSpan = this.maintainer.GetLineContent(span.EndLine);

				int startColumn = 0;
				int endColumn = 1;

				for (startColumn = 0; startColumn < firstLineCodeSpan.Length; startColumn++)
				{
					if (firstLineCodeSpan[startColumn] != ' ' && firstLineCodeSpan[startColumn] != '\t')
					{
						break;
					}

					endColumn++;
				}

				int lastLineSpanLength = lastLineCodeSpan.Length + 1;

				if (span.StartColumn != endColumn || span.EndColumn != lastLineSpanLength)
				{
					span.StartColumn = endColumn;
					span.EndColumn = lastLineSpanLength;
					spans[i] = span;
				}
			}
		}

		/// <summary>
		/// A node whose parent is outside the set is a topmost node, and its parent (or the node
		/// itself when it has no parent) becomes a root. Distinct removes siblings' shared parent.
		/// For example, two selected siblings under one method give a single root: the method.
		/// </summary>
		protected void InitializeRootNodes()
		{
			if (this.nodesInCodeSpans!=null && this.nodesInCodeSpans.Count > 0)
			{
				this.rootNodesInCodeSpans =     
					this.nodesInCodeSpans.Where(node => !this.nodesInCodeSpans.Contains(this.ast.GetParentNode(node))).
					Select(node => this.ast.GetParentNode(node) != Node.None ? this.ast.GetParentNode(node) : node).Distinct().ToList();
			}
			else //Rare cases.
			{
				this.rootNodesInCodeSpans = new List<Node>() { this.ast.GetRootNode() };
			}

			if (this.nodesInIndentationArea != null && this.nodesInIndentationArea.Count > 0)
			{
				this.rootNodesInIndentationArea =
					this.nodesInIndentationArea.Where(node => !this.nodesInIndentationArea.Contains(this.ast.GetParentNode(node))).
					Select(node => this.ast.GetParentNode(node) != Node.None ? this.ast.GetParentNode(node) : node).Distinct().ToList();
			}
			else
			{
				this.rootNodesInIndentationArea = new List<Node>() { this.ast.GetRootNode() };
			}
		}

		/// <summary>
		/// The first overridden setting that is a T wins, and the file's stored settings are used
		/// only if none matches. Every element must implement ISharedSettingObject, or the direct
		/// cast throws.
		/// </summary>
		protected T GetSettingsForFile<T>(FilePath filePath) where T : ISharedSettingObject
		{
			if (overriddenSettings != null)
			{

				foreach (IUserSettingsObject settings in overriddenSettings)
				{
					var sharedSettingObject = (ISharedSettingObject) settings;
					if (sharedSettingObject is T)
					{
						return (T)sharedSettingObject;
					}
				}
			}

			return this.model.settingscallback.Get<T>(filePath);
		}

		protected void IterateNodes(Node node, Action<Node, int> mapAction, bool iterateChildrenFirst)
		{
			if (ast.IsSyntheticNode(node) && ast.GetStartLine(node) == 0)
			{
				return;// do not process synthetic nodes that are zero length
			}
			int nodeTag = this.ast.GetSyntaxTag(node);

			if (!iterateChildrenFirst)
			{
				mapAction(node, nodeTag);
			}

			int childrenCount = this.ast.GetChildCount(node);

			for (int i = 0; i < childrenCount; i++)
			{
				Node childNode = this.ast.GetChildNode(node, i);

				IterateNodes(childNode, mapAction, iterateChildrenFirst);
			}

			if (iterateChildrenFirst)
			{
				mapAction(node, nodeTag);
			}
		}

		protected void IterateNodes(Node node, Action<Node, int> mapAction)
		{
			IterateNodes(node, mapAction, true);
		}

		/// <summary>
		/// In whole-file mode, any node that exists in the text counts, and Node.None never does.
		/// </summary>
		public bool IsInIndentationArea(Node node)
		{
			if (this.FormatWholeFile)
			{
				return node != Node.None && this.ast.DoesTextuallyExist(node, true);
			}
			return this.nodesInIndentationArea.Contains(node);
		}

		public bool IsNodeInCodeSpans(Node node)
		{
			if (this.FormatWholeFile)
			{
				return node != Node.None && this.ast.DoesTextuallyExist(node, true);
			}
			return this.nodesInCodeSpans.Contains(node);
		}

		public void AddLines(int afterLine, int linesToAdd)
		{
			for (int i = 0; i < this.spans.Count; i++)
			{
				CodeSpan span = this.spans[i];
				if (span != CodeSpan.Full)
				{
					if (span.StartLine > afterLine)
					{
						span.StartLine += linesToAdd;
						span.EndLine += linesToAdd;
						this.spans[i] = span;
					}
					else if ((span.EndLine >= afterLine && linesToAdd > 0) || (span.EndLine > afterLine && linesToAdd < 0))
					{
						span.EndLine += linesToAdd;
						this.spans[i] = span;
					}
				}
			}

			if (linesToAdd > 0)
			{
				this.indentations.AddNewLines(afterLine, linesToAdd);
			}
			else if (linesToAdd < 0)
			{
				// The removed lines start after afterLine, matching the span arithmetic above.
				this.indentations.RemoveLines(afterLine + 1, -linesToAdd);
			}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Blanks the lines of excluded nodes by setting them to Int32.MinValue, which makes
		/// GetLineIndentations skip them. A string literal keeps its first line, because that
		/// line's indent depends on its context. Its remaining lines are also registered as
		/// non-indentable.
		/// </summary>
		private void ExcludeLines(Node node, int[] lineIndentations, int tag)
		{
			if (this.ast.DoesTextuallyExist(node, true) && this.ShouldExcludeNodeFromIndentation(this.ast, node, tag) && this.IsInIndentationArea(node))
			{
				CodeSpan nodeCodeSpan = this.maintainer.GetCodeSpan(this.ast, node);
				this.FixCodeSpan(ref nodeCodeSpan, node);
				if (this.IsNodeAStringLiteral(tag))
				{
					nodeCodeSpan.StartLine += 1; //indenting first string line depends on several things: position, operators ect. Hence we exclude it only for Align!

					if (nodeCodeSpan.StartLine <= nodeCodeSpan.EndLine)
					{
						this.FormatOperationContext.IndentationsMaintainer.AddNonIndentableLines(nodeCodeSpan.StartLine, nodeCodeSpan.EndLine - nodeCodeSpan.StartLine + 1);
					}
				}
				// For a literal, the start line was already advanced, so the first line keeps its
				// computed value.
				for (int i = nodeCodeSpan.StartLine; i <= System.Math.Min(nodeCodeSpan.EndLine, lineIndentations.Count()); i++)
				{
					lineIndentations[i] = Int32.MinValue;
				}
			}
		}

		private void RemoveIndentations(int[] lineIndentations)
		{
			foreach (Node node in this.rootNodesInIndentationArea)
			{
				this.IterateNodes(node, (node2, tag) => this.ExcludeLines(node2, lineIndentations, tag), false);
			}
		}

		protected virtual bool ShouldExcludeNodeFromIndentation(SyntaxTree ast, Node node, int tag)
		{
			return this.IsNodeAStringLiteral(tag);
		}

		private bool IsNodeAStringLiteral(int tag)
		{
			return tag == this.StringLiteralSyntaxTag;
		}

		/// <summary>
		/// By default, the nodes inside the spans are checked again for lines that fall outside the
		/// spans.
		/// </summary>
		protected virtual IEnumerable<Node> GetAdditionalNodesToFinallyIndent()
		{
			return this.nodesInCodeSpans;
		}

		protected HashtableOfInt<LineIndentation> FinishIndentation(int[] lineIndentations, HashtableOfInt<LineIndentation> indentationsHashTable)
		{
			this.RemoveIndentations(lineIndentations);

			return this.GetLineIndentations(lineIndentations, indentationsHashTable);
		}

		/// <summary>
		/// Writes an indentation entry for every non-empty line inside the spans. In partial mode,
		/// it also covers lines of nodes that cross a span edge, and it refreshes older entries
		/// whose values changed. The linesProcessed list keeps each line from being written twice.
		/// </summary>
		protected HashtableOfInt<LineIndentation> GetLineIndentations(int[] lineIndentations, HashtableOfInt<LineIndentation> indentationsHashTable)
		{
			int linesCount = lineIndentations.Count();

			HashtableOfInt<LineIndentation> correctedIndentations = indentationsHashTable;
			var linesProcessed = new List<int>();

			Func<int, bool> AddLineIndentation = (lineToAdd) =>
			{
				if (lineToAdd > 0 && lineToAdd < linesCount && lineIndentations[lineToAdd] != Int32.MinValue && !linesProcessed.Contains(lineToAdd) && !maintainer.IsEmptyLine(lineToAdd, true))
				{
					LineIndentation existingLineInfo = correctedIndentations.Get(lineToAdd);
					bool keepTabs = existingLineInfo != null ? existingLineInfo.KeepTabs : KeepTabs;

					correctedIndentations.Put(lineToAdd,
											  new LineIndentation(this, lineIndentations[lineToAdd], false, !indentations.IsLineIndentable(lineToAdd),
																100, this.TabSize, keepTabs));
					linesProcessed.Add(lineToAdd);

					return true;
				}
				return false;
			};

			foreach (CodeSpan span in this.spans)
			{
				for (int i = span.StartLine; i <= System.Math.Min(span.EndLine, linesCount - 1); i++)
				{
					AddLineIndentation(i);
				}
			}

			if (!this.FormatWholeFile)
			{
				Node rootNode = this.ast.GetRootNode();

				//for align members and chained expressions the top node should not get in the iteration
				foreach (Node node in this.GetAdditionalNodesToFinallyIndent())
				{
					if (node == rootNode)
					{
						continue;
					}

					// Only the first span the node crosses is handled, because each branch ends
					// with break.
					int childrenCount = this.ast.GetChildCount(node);
					CodeSpan nodeCodeSpan = this.maintainer.GetCodeSpan(this.ast, node);

					this.FixCodeSpan(ref nodeCodeSpan, node);

					foreach (CodeSpan span in this.spans)
					{
						bool isNodeCodeSpanCrossing = this.IsNodeCodeSpanCrossingGivenCodeSpan(nodeCodeSpan, span);

						if (isNodeCodeSpanCrossing)
						{
							// A node with children that starts above the span only gets its first
							// line re-indented. Its inner lines are left to its own child nodes.
							if (childrenCount > 0)
							{
								if (nodeCodeSpan.StartLine < span.StartLine)
								{
									AddLineIndentation(nodeCodeSpan.StartLine);
								}
							}
							else
							{
								// A leaf that spills out of the span has each of its lines outside
								// the span re-indented.
								if (nodeCodeSpan.StartLine >= span.StartLine && nodeCodeSpan.EndLine <= span.EndLine)
								{
									break; //The node is in a given span, so everything is okay
								}

								for (int i = nodeCodeSpan.StartLine; i <= nodeCodeSpan.EndLine; i++)
								{
									if (i < span.StartLine || i > span.EndLine)
									{
										AddLineIndentation(i);
									}
								}
							}
							break;
						}
					}
				}

				// Existing entries not written above are overwritten with the array's value when
				// it differs, keeping their other attributes. Lines at or beyond the array length
				// are ignored.
				correctedIndentations.DEFAULT_ITERATOR.Init();
				while (correctedIndentations.DEFAULT_ITERATOR.HasMoreElements())
				{
					int lineNumber = correctedIndentations.DEFAULT_ITERATOR.NextKey();
					LineIndentation lineIndentation = correctedIndentations.DEFAULT_ITERATOR.NextValue();

					if (linesCount > lineNumber && !linesProcessed.Contains(lineNumber))
					{
						if (lineIndentation.Indentation != lineIndentations[lineNumber])
						{
							correctedIndentations.Put(lineNumber,
													  new LineIndentation(this, lineIndentations[lineNumber],
																		  lineIndentation.IndentRelative,
																		  lineIndentation.IndentNot, lineIndentation.Priority,
																		  lineIndentation.TabSize,
																		  lineIndentation.KeepTabs));
							linesProcessed.Add(lineNumber);
						}
					}
				}
			}

			return correctedIndentations;
		}

		private bool IsNodeCodeSpanCrossingGivenCodeSpan(CodeSpan nodeCodeSpan, CodeSpan codeSpan)
		{
			if (!nodeCodeSpan.StartLocation.Exists)
			{
				return false; //There is no node in code span.
			}
			if (nodeCodeSpan.EndLocation <= codeSpan.StartLocation)
			{
				return false; //There is no node in code span.
			}
			if (nodeCodeSpan.StartLocation >= codeSpan.EndLocation)
			{
				return false; //There is no node in code span.
			}
			if (nodeCodeSpan.StartLocation < codeSpan.StartLocation && nodeCodeSpan.EndLocation > codeSpan.EndLocation)
			{
				return false;
			}

			return true;
		}

		public virtual void FixCodeSpan(ref CodeSpan codeSpan, Node node)
		{
		}

		#endregion

		public virtual void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
		{
		}

		/// <summary>
		/// The node must fit inside a single span. A node split across two adjacent spans returns
		/// false.
		/// </summary>
		public bool IsWholeNodeInCodeSpans(Node node)
		{
			if (node == Node.None)
			{
				return false;
			}

			int nodeStartLine = this.maintainer.GetStartLine(this.ast, node);
			int nodeEndLine = this.maintainer.GetEndLine(this.ast, node);
			
			return this.spans.Any(span => nodeStartLine >= span.StartLine && nodeEndLine <= span.EndLine);
		}

		public abstract IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer);
	}
}

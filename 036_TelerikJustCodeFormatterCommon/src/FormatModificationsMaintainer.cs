/*
 * Applies formatting edits to one file while keeping several views of its text in step. Each
 * accepted insert or replace is recorded as a replace-region modification for the file path and is
 * also applied to a working copy of the lines, to the mark tracker (which holds the caret), and to
 * the empty-line tracker. Node positions come from syntax trees and are passed through the file
 * maintainer's moved-location methods, so queries made after earlier edits point at the current
 * text. Comment ownership maps let a node be moved together with the comments above, below and on
 * its own line. Higher-level helpers collapse runs of empty lines, reindent lines, and pick the
 * nodes that cross given spans or lie in their indentation area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.CommonLanguageModel.Util;

namespace Telerik.JustCode.Formatter.Common
{
	public class FormatModificationsMaintainer
	{
		/// <summary>
		/// Modifications in the order they were applied; spans passed in are read from the already
		/// edited text, so the order of entries matters.
		/// </summary>
		readonly IList<IModification> modifications = new List<IModification>();
		readonly EmptyLinesMaintainer emptyLinesMaintainer;
		readonly FilePath filePath;
		readonly FileMaintainer fileMaintainer;
		readonly MarkMaintainer markMaintainer;
		readonly CommentOwnershipManager commentOwnershipManager;

		/// <summary>
		/// The mark maintainer is kept by reference, so caret moves made here are visible to
		/// whoever passed it in.
		/// </summary>
		public FormatModificationsMaintainer(FilePath filePath, List<string> lines, IList<SyntaxTree> asts, MarkMaintainer markMaintainer)
		{
			this.filePath = filePath;
			this.markMaintainer = markMaintainer;
			// Copies the caller's lines, so edits to the working text leave the passed-in list
			// unchanged.
			fileMaintainer = new FileMaintainer(new List<string>(lines));
			emptyLinesMaintainer = new EmptyLinesMaintainer(fileMaintainer);
			commentOwnershipManager = new CommentOwnershipManager(asts);
		}

		public FileMaintainer FileMaintainer
		{
			get { return fileMaintainer; }
		}

		public IList<IModification> Modifications
		{
			get { return modifications; }
		}

		public void EnsureAtMostNEmptyRowBetweenNodes(SyntaxTree ast, Node node1, Node node2, int emptyRows, Action<int, int> updateFormatterStartEnd)
		{
			// Uses moved line numbers, so the gap is measured in the current text rather than in
			// the text the tree was built from.
			int line1 = GetEndLine(ast, node1);
			int line2 = GetStartLine(ast, node2);
			EnsureAtMostNEmptyRowBetweenLines(line1, line2, emptyRows, updateFormatterStartEnd);
		}

		public void EnsureNoEmptyLinesBeforeNode(SyntaxTree ast, Node node, Action<int, int> updateFormatterStartEnd)
		{
			// Scans from the first line down to the node, so every run of empty lines in that
			// range is removed, not only the run directly above the node.
			EnsureAtMostNEmptyRowBetweenLines(1, GetStartLocation(ast, node).Line, 0, updateFormatterStartEnd);
		}

		public void EnsureAtMostNEmptyLinesBeforeNode(SyntaxTree ast, Node node, int emptyLinesCount, Action<int, int> updateFormatterStartEnd)
		{
			EnsureAtMostNEmptyRowBetweenLines(1, GetStartLocation(ast, node).Line, emptyLinesCount, updateFormatterStartEnd);
		}

		public void EnsureOnlyOneEmptyRowBetweenNodes(SyntaxTree ast, Node node1, Node node2, Action<int, int> updateFormatterStartEnd)
		{
			EnsureAtMostNEmptyRowBetweenNodes(ast, node1, node2, 1, updateFormatterStartEnd);
		}

		public IList<Node> GetChildNodes(SyntaxTree ast, Node node)
		{
			return new List<Node>(ast.GetChildNodes(node));
		}

		public CodeSpan GetCodeSpan(SyntaxTree ast, Node node)
		{
			// Tree spans hold the positions the tree was built with; mapping them through the file
			// maintainer makes them match the text after earlier edits.
			CodeSpan originalCodeSpan = ast.GetCodeSpan(node);
			return GetMovedCodeSpan(originalCodeSpan);
		}

		public int GetStartLine(SyntaxTree ast, Node node)
		{
			return GetStartLocation(ast, node).Line;
		}

		public int GetEndLine(SyntaxTree ast, Node node)
		{
			return GetEndLocation(ast, node).Line;
		}

		public Location GetEndLocation(SyntaxTree ast, Node node)
		{
			return GetMovedEndLocation(ast.GetEndLocation(node));
		}

		/// <summary>
		/// Prefers the first comment block above the node, then the first same-line comment before
		/// it, and otherwise falls back to the node's own moved start.
		/// </summary>
		public Location GetStartLocationWithComments(SyntaxTree ast, Node node)
		{
			List<CommentBlock> commentsAboveNode;
			commentOwnershipManager.CommentsAboveNode.TryGetValue(node, out commentsAboveNode);
			if (commentsAboveNode != null && commentsAboveNode.Count > 0)
			{
				CodeSpan output = commentsAboveNode[0].CommentBlockSpan;
				return output.StartLocation;
			}
			List<CommentBlock> commentsImmediatelyBeforeNode;
			commentOwnershipManager.CommentsImmediatelyBeforeNode.TryGetValue(node, out commentsImmediatelyBeforeNode);
			if (commentsImmediatelyBeforeNode != null && commentsImmediatelyBeforeNode.Count > 0)
			{
				return commentsImmediatelyBeforeNode[0].CommentBlockSpan.StartLocation;
			}

			// We don't use commentsImmediatelyAfterNode because then the above should be handled too, since they are on the same line

			return GetStartLocation(ast, node);
		}

		public Location GetStartLocation(SyntaxTree ast, Node node)
		{
			return GetMovedStartLocation(ast.GetStartLocation(node));
		}

		public int GetStartColumn(SyntaxTree ast, Node node)
		{
			return GetStartLocation(ast, node).Column;
		}

		/// <summary>
		/// When the node owns comments below it, the end of the last node of the last such block is
		/// looked up in the comment tree instead of the code tree.
		/// </summary>
		public Location GetLastLineOfTextInFormattedFile(SyntaxTree codeTree, Node codeNode)
		{
			//if there are comments attached to this node
			List<CommentBlock> commentsBelowNode;
			commentOwnershipManager.CommentsBelowNode.TryGetValue(codeNode, out commentsBelowNode);
			if (commentsBelowNode != null)
			{
				var block = commentsBelowNode[commentsBelowNode.Count - 1];
				var lastNode = block.Nodes[block.Nodes.Count-1];
				return GetEndLocation(this.commentOwnershipManager.CommentsTree, lastNode);
			}

			//if there are no comments, take the end location of the node from the code tree 
			return GetEndLocation(codeTree, codeNode);
		}

		public CodeSpan GetInitialFullCodeSpan()
		{
			return fileMaintainer.InitialFullCodeSpan;
		}

		public string GetContent()
		{
			return fileMaintainer.Text;
		}

		public string GetContent(SyntaxTree ast, Node node)
		{
			return GetContent(GetCodeSpan(ast, node));
		}

		public string GetContent(CodeSpan codeSpan)
		{
			return fileMaintainer.GetContentAt(codeSpan);
		}

		public string GetContent(int startLine, int startColumn, int endLine, int endColumn)
		{
			return GetContent(new CodeSpan(startLine, startColumn, endLine, endColumn));
		}

		/// <summary>
		/// For a node spanning several lines, the deepest last child that still touches the start
		/// line supplies the end column; a one-line node uses its own end.
		/// </summary>
		public int GetEndColumnOnStartLine(SyntaxTree ast, Node node)
		{
			Node node1 = node;
			int startLine = GetStartLine(ast, node1);
			if (GetEndLine(ast, node) > startLine)
			{
				Node lastChildNodeOnLine = FindLastChildNodeOnLine(ast, node, startLine);
				if (lastChildNodeOnLine != Node.None)
				{
					node1 = lastChildNodeOnLine;
				}
			}
			return GetEndColumn(ast, node1);
		}

		public int GetEndColumn(SyntaxTree ast, Node node)
		{
			return GetEndLocation(ast, node).Column;
		}

		public Location GetMovedEndLocation(Location endLocation)
		{
			return fileMaintainer.GetMovedEndLocation(endLocation);
		}

		/// <summary>
		/// Climbs to ancestors that start on the same line, then walks left siblings that also
		/// start there, and finally looks inside an earlier sibling for a child that begins on this
		/// line.
		/// </summary>
		public Node GetFirstNodeOnLine(SyntaxTree ast, Node node)
		{
			Node ret = node;
			int startLine = GetStartLine(ast, ret);

			Node parent = ast.GetParentNode(ret);
			if (parent == Node.None)
			{
				return ret;
			}
			int parentStartLine = GetStartLine(ast, parent);
			// Stops at the first ancestor that starts on an earlier line or when the root has been
			// passed.
			while (parentStartLine == startLine && parent != Node.None)
			{
				ret = parent;
				startLine = parentStartLine;
				parent = ast.GetParentNode(ret);
				if (parent != Node.None)
				{
					parentStartLine = GetStartLine(ast, parent);
				}
			}

			Node leftSister = ast.GetLeftSisterNode(ret);
			if (leftSister == Node.None)
			{
				return ret;
			}
			int leftSisterStartLine = GetStartLine(ast, leftSister);
			while (leftSisterStartLine == startLine && leftSister != Node.None)
			{
				ret = leftSister;
				startLine = leftSisterStartLine;
				leftSister = ast.GetLeftSisterNode(ret);
				if (leftSister != Node.None)
				{
					leftSisterStartLine = GetStartLine(ast, leftSister);
				}
			}

			if (leftSisterStartLine < startLine && leftSister != Node.None)
			{
				Node firstChildNodeOnLine = FindFirstChildNodeOnLine(ast, leftSister, startLine);
				if (firstChildNodeOnLine != Node.None)
				{
					ret = firstChildNodeOnLine;
				}
			}

			return ret;
		}

		public Node GetLeftSisterNode(SyntaxTree ast, Node node)
		{
			return ast.GetLeftSisterNode(node);
		}

		public string GetLineContent(int line)
		{
			return fileMaintainer.GetLineContent(line);
		}

		public int GetLineCount()
		{
			return fileMaintainer.GetLineCount();
		}

		public CodeSpan GetMovedCodeSpan(CodeSpan codeSpan)
		{
			return fileMaintainer.GetMovedCodeSpan(codeSpan);
		}

		public Location GetMovedStartLocation(Location startLocation)
		{
			return fileMaintainer.GetMovedStartLocation(startLocation);
		}

		/// <summary>
		/// An insertion is an empty span at the location; the modification list, file text, marks
		/// and empty-line tracker all get the same edit so later moved-location lookups stay
		/// consistent.
		/// </summary>
		public void InsertText(Location location, string textToInsert)
		{
			modifications.Add(new ReplaceTextRegionModification(filePath, new CodeSpan(location, location), textToInsert, true));
			fileMaintainer.Append(new CodeSpan(location, location), textToInsert, false);
			markMaintainer.Append(new CodeSpan(location, location), textToInsert, false);
			emptyLinesMaintainer.Insert(location, textToInsert);
		}

		/// <summary>
		/// By default the caret's line is reported as not empty, which keeps callers that delete
		/// empty lines from removing it.
		/// </summary>
		public bool IsEmptyLine(int line, bool checkIfCaretIsOnLine = true)
		{
			bool wsEmpty = emptyLinesMaintainer.IsEmptyLine(line);
			if (checkIfCaretIsOnLine)
			{
				return wsEmpty && !(IsCaretOnLine(line));
			}
			return wsEmpty;

		}

		bool IsCaretOnLine(int line)
		{
			return line == markMaintainer.GetMovedCaretLocation().Line;
		}

		public Location GetMovedCaretLocation()
		{
			return markMaintainer.GetMovedCaretLocation();
		}

		public void MoveCaretLocation(Location newCaretLocation)
		{
			markMaintainer.MarkCaretLocation(newCaretLocation);
			// Records the caret location and also places a caret mark on an empty span there.
			markMaintainer.SetMark(new CaretMark(newCaretLocation), newCaretLocation.AsSpan());
		}

		/// <summary>
		/// Cuts the text at the span, pastes it at the new location and returns the span it now
		/// covers; if the span already starts at the target, only the optional trailing newline is
		/// added.
		/// </summary>
		public CodeSpan MoveText(CodeSpan textCodeSpan, Location newLocation, bool addNewLineAfter)
		{
			CodeSpan newCodeSpan = textCodeSpan;
			if (textCodeSpan.StartLocation != newLocation)
			{
				// A span that reaches the last line is pulled back to the end of the previous
				// line, and the line break is put back after the moved text instead.
				if (textCodeSpan.EndLine >= this.FileMaintainer.Lines.Count)
				{
					addNewLineAfter = true;
					textCodeSpan.EndLine -= 1;
					textCodeSpan.EndColumn = 9999;
				}

				//copy the text so that we can delete it
				string text = fileMaintainer.GetContentAt(textCodeSpan);
				//remove the text from its old location
				RemoveText(textCodeSpan);

				//if we are moving down and new location is after the text to be moved,
				//shift the new location up by the lines that were removed
				if (newLocation.Line > textCodeSpan.StartLine)
				{
					int insertedLines = text.GetInsertedLines();

					if (insertedLines > 0)
					{
						int differenceBetweenLines = newLocation.Line - textCodeSpan.StartLine;
						int differenceInLines = differenceBetweenLines > insertedLines ? insertedLines : differenceBetweenLines;

						newLocation = new Location(newLocation.Line - differenceInLines, newLocation.Column);
					}
				}
				//insert the text to its new location
				InsertText(newLocation, text);

				//the new code span of the moved node start and end locations are the locations where we put the text
				int lines = text.GetInsertedLines();
				int columns = text.GetInsertedColumns();

				// Builds the resulting span by extending an empty span at the target by the pasted
				// text's line and column counts.
				newCodeSpan = new CodeSpan(newLocation, newLocation).PrependCodeSpan(new CodeSpan(newLocation, newLocation), lines, columns, true);
			}
			if (addNewLineAfter)
			{
				// The newline follows the moved text, so the returned span ends at column 1 of the
				// next line.
				InsertText(newCodeSpan.EndLocation, Environment.NewLine);
				newCodeSpan.EndLine += 1;
				newCodeSpan.EndColumn = 1;
			}
			return newCodeSpan;
		}

		/// <summary>
		/// Moves the node and its owned comments in reading order: comments above, same-line
		/// comments before, the node, same-line comments after, comments below. Each piece is
		/// placed at the end of the previous one, and the location after the last piece is
		/// returned.
		/// </summary>
		public Location MoveNodeWithComments(SyntaxTree ast, Node node, Location newLocation)
		{
			List<CommentBlock> commentsAboveNode;
			commentOwnershipManager.CommentsAboveNode.TryGetValue(node, out commentsAboveNode);

			List<CommentBlock> commentsBelowNode;
			commentOwnershipManager.CommentsBelowNode.TryGetValue(node, out commentsBelowNode);

			List<CommentBlock> commentsImmediatelyBeforeNode;
			commentOwnershipManager.CommentsImmediatelyBeforeNode.TryGetValue(node, out commentsImmediatelyBeforeNode);

			List<CommentBlock> commentsImmediatelyAfterNode;
			commentOwnershipManager.CommentsImmediatelyAfterNode.TryGetValue(node, out commentsImmediatelyAfterNode);

			Location currentLocation = newLocation;
			CodeSpan newSpan = new CodeSpan(newLocation, newLocation);

			//first handle the comments above the node we moved
			currentLocation = HandleComments(commentsAboveNode, currentLocation, true);

			//now handle the comments immediately before the node we moved
			currentLocation = HandleSameLineComments(commentsImmediatelyBeforeNode, currentLocation, true);

			//handle the node we moved
			bool addNewLine;
			// When same-line comments follow the node, its exact span is taken so those comments
			// are not swept along with the rest of the line.
			CodeSpan span = GetCodeSpanWithBlankLines(ast, node, commentsImmediatelyAfterNode != null && commentsImmediatelyAfterNode.Count > 0, out addNewLine);
			newSpan = MoveText(span, currentLocation, addNewLine);
			currentLocation = newSpan.EndLocation;

			// handle same line comments after node
			currentLocation = HandleSameLineComments(commentsImmediatelyAfterNode, currentLocation, false);

			// handle comments below node
			currentLocation = HandleComments(commentsBelowNode, currentLocation, false);

			return currentLocation;
		}

		CodeSpan GetCodeSpanWithBlankLines(SyntaxTree ast, Node node, bool getExactCodeSpan, out bool hasOtherCodeAfterNode)
		{
			hasOtherCodeAfterNode = false;
			CodeSpan ret = GetCodeSpan(ast, node);
			if (getExactCodeSpan)
			{
				return ret;
			}
			// Reads the rest of the node's end line; any code there means the span stays exact and
			// the caller is told to add a line break.
			string otherCode = GetContent(ret.EndLine, ret.EndColumn, ret.EndLine, 9999);
			if (!string.IsNullOrEmpty(otherCode.Trim()))
			{
				hasOtherCodeAfterNode = true;
				return ret;
			}
			bool newLinesRemoved = false;
			//go one row further
			ret.EndLine += 1;
			ret.EndColumn = 1;
			otherCode = GetLineContent(ret.EndLine);
			// Stops at the last line of the file, even if that line is blank.
			while (ret.EndLine < FileMaintainer.Lines.Count && string.IsNullOrEmpty(otherCode.Trim()))
			{
				ret.EndLine += 1;
				otherCode = GetLineContent(ret.EndLine);
				newLinesRemoved = true;
			}
			// The span ends right after the next line's indentation, so that indentation stays
			// with the code that follows.
			if (newLinesRemoved || !string.IsNullOrEmpty(otherCode.Trim()))
			{
				//end the span after the leading whitespace of the line
				ret.EndColumn = otherCode.Length - otherCode.TrimStart().Length + 1;
			}
			return ret;
		}

		/// <summary>
		/// The last trailing comment takes blank lines with it; other comments above or below a
		/// node also take the following line break, while same-line comments keep only their exact
		/// span.
		/// </summary>
		CodeSpan GetCommentNodeCodeSpan(SyntaxTree ast, Node commentNode, bool isLastComment, bool isCommentAboveBelowNode)
		{
			bool hasOtherCode;
			if (isLastComment)
			{
				return GetCodeSpanWithBlankLines(ast, commentNode, false, out hasOtherCode);
			}

			//just return the node code span
			CodeSpan ret = GetCodeSpan(ast, commentNode);
			//in this case we need to take the trim the next row too
			if (isCommentAboveBelowNode)
			{
				ret.EndLine += 1;
				ret.EndColumn = 1;

				//end the span after the leading whitespace of the line
				string emptyLineContent = GetLineContent(ret.EndLine);
				// A blank next line is taken only up to column 1; a non-blank one is taken up to
				// its first non-space character.
				if (!string.IsNullOrEmpty(emptyLineContent.Trim()))
				{
					ret.EndColumn = emptyLineContent.Length - emptyLineContent.TrimStart().Length + 1;
				}
			}

			return ret;
		}

		Location HandleComments(List<CommentBlock> commentsCollection, Location currentLocation, bool commentsAboveCodeNode)
		{
			if (commentsCollection != null)
			{
				for (int i = 0; i < commentsCollection.Count; i++)
				{
					for (int j = 0; j < commentsCollection[i].Nodes.Count; j++)
					{
						// Only the very last node of comments below the code node counts as last,
						// so only the final trailing comment swallows the blank lines after it.
						bool isLastComment = commentsAboveCodeNode == false && i == commentsCollection.Count - 1 &&
						                     j == commentsCollection[i].Nodes.Count - 1;
						//for all comment nodes above the node we move, get the span, but do not grab the entire line content
						CodeSpan codeSpan = GetCommentNodeCodeSpan(this.commentOwnershipManager.CommentsTree,
						                                           commentsCollection[i].Nodes[j], isLastComment,
						                                           true);
						//move the comment to the new location
						currentLocation = MoveText(codeSpan, currentLocation, false).EndLocation;
					}
				}
			}
			return currentLocation;
		}

		Location HandleSameLineComments(List<CommentBlock> commentsCollection, Location currentLocation, bool commentsBeforeCodeNode)
		{
			if (commentsCollection != null)
			{
				for (int i = 0; i < commentsCollection.Count; i++)
				{
					for (int j = 0; j < commentsCollection[i].Nodes.Count; j++)
					{
						// isLastComment is true only for the final node of comments after the code
						// node.
						bool isLastComment = commentsBeforeCodeNode == false && i == commentsCollection.Count - 1 &&
						                     j == commentsCollection[i].Nodes.Count - 1;
						//for all comment nodes on the same line as the node we move, get the span, but do not grab the entire line content
						CodeSpan codeSpan = GetCommentNodeCodeSpan(this.commentOwnershipManager.CommentsTree,
						                                           commentsCollection[i].Nodes[j], isLastComment,
						                                           false);
						//move the comment to the new location
						currentLocation = MoveText(codeSpan, currentLocation, false).EndLocation;
					}
				}
			}
			return currentLocation;
		}

		public void RemoveText(Location startLocation, Location endLocation)
		{
			RemoveText(new CodeSpan(startLocation, endLocation));
		}

		public void ReplaceText(Location startLocation, Location endLocation, string replacementText)
		{
			ReplaceText(new CodeSpan(startLocation, endLocation), replacementText);
		}

		public void ReplaceText(int startLine, int startColumn, int endLine, int endColumn, string replacementText)
		{
			ReplaceText(new CodeSpan(startLine, startColumn, endLine, endColumn), replacementText);
		}

		#region Private Methods

		/// <summary>
		/// Groups consecutive empty lines between the two lines into runs and shortens every run
		/// longer than emptyRows by deleting from its top. The caret's line counts toward a run but
		/// is never deleted.
		/// </summary>
		void EnsureAtMostNEmptyRowBetweenLines(int line1, int line2, int emptyRows, Action<int, int> updateFormatterStartEnd)
		{
			// Nothing to do when the second line is not below the first.
			if (line2 <= line1)
			{
				return;
			}

			//local function to get how many lines to remove and add them to the common list
			Action<int, IEnumerable<int>, List<int>> findLinesToRemove = (emptyLinesCount1, emptyLines1, linesToRemove1) =>
			{
				if (emptyLinesCount1 > emptyRows)
				{
					// Caret lines are missing from the removable list, hence the cap: a run of 3
					// holding the caret, with emptyRows 0, loses only 2 lines.
					int emptyLinesToRemove = Math.Min(emptyLinesCount1 - emptyRows, emptyLines1.Count());
					if (emptyLinesToRemove > 0)
					{
						linesToRemove1.AddRange(emptyLines1.Take(emptyLinesToRemove));
					}
				}
			};

			int emptyLinesCount = 0;
			List<int> emptyLines = new List<int>();
			List<int> linesToRemove = new List<int>();
			int line;
			// Both bounds are included, so the lines holding the nodes themselves are checked too.
			for (line = line1; line <= line2; line++)
			{
				if (emptyLinesMaintainer.IsEmptyLine(line))
				{
					//add all the empty lines without the blank lines where the caret is
					if (!IsCaretOnLine(line))
						emptyLines.Add(line);
					emptyLinesCount++;
				}
				else
				{
					findLinesToRemove(emptyLinesCount, emptyLines, linesToRemove);
					emptyLines.Clear();
					emptyLinesCount = 0;
				}
			}
			// Flushes the run that reaches the last scanned line.
			findLinesToRemove(emptyLinesCount, emptyLines, linesToRemove);

			int index = 0;
			foreach (int line1ToRemove in linesToRemove)
			{
				updateFormatterStartEnd(line1ToRemove - index, -1);
				// Deletes from column 1 of the line to column 1 of the next, taking the whole line
				// with its line break.
				RemoveText(new CodeSpan(line1ToRemove - index, 1, line1ToRemove - index + 1, 1));
				index++;
			}
		}

		/// <summary>
		/// Searches children in order and depth first for the first child starting on the line,
		/// giving up once a child starts below the line or the parent ends above it.
		/// </summary>
		Node FindFirstChildNodeOnLine(SyntaxTree ast, Node node, int line)
		{
			Node ret = Node.None;
			foreach (Node childNode in ast.GetChildNodes(node))
			{
				int startLine = GetStartLine(ast, childNode);
				if (startLine == line)
				{
					ret = childNode;
					break;
				}

				// if startLine on the childNode is greater then the node we are looking for then return None
				// or the node we are looking for is before the end of the current node then return None
				if (startLine > line || GetEndLine(ast, node) < line)
				{
					ret = Node.None;
					break;
				}

				Node firstChildNodeOnLine = FindFirstChildNodeOnLine(ast, childNode, line);
				if (firstChildNodeOnLine != Node.None)
				{
					ret = firstChildNodeOnLine;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Scans children from the last one backwards and descends into the first child whose lines
		/// include the given line, returning the deepest such child or None.
		/// </summary>
		Node FindLastChildNodeOnLine(SyntaxTree ast, Node node, int line)
		{
			int childCount = ast.GetChildCount(node);
			for (int i = childCount - 1; i >= 0; i--)
			{
				Node childNode = ast.GetChildNode(node, i);
				int startLine = GetStartLine(ast, childNode);
				int endLine = GetEndLine(ast, childNode);
				if (startLine <= line && line <= endLine)
				{
					Node ret = FindLastChildNodeOnLine(ast, childNode, line);
					if (ret == Node.None)
					{
						ret = childNode;
					}
					return ret;
				}
			}
			return Node.None;
		}

		void RemoveText(CodeSpan codeSpan)
		{
			ReplaceText(codeSpan, string.Empty);
		}

		void ReplaceText(CodeSpan codeSpan, string replacementText)
		{
			if (codeSpan.StartLine <= 0 || codeSpan.EndLine < 0)
			{
				return;
			}

			modifications.Add(new ReplaceTextRegionModification(filePath, codeSpan, replacementText, true));

			// An empty span is a pure insertion, so it is appended; a non-empty span is replaced,
			// and the marks inside it are handled by the exclude variant.
			if (codeSpan.IsEmpty)
			{
				fileMaintainer.Append(codeSpan, replacementText, false);
				markMaintainer.Append(codeSpan, replacementText, false);
			}
			else
			{
				fileMaintainer.ReplaceWithAppend(codeSpan, replacementText);
				markMaintainer.ReplaceAndExclude(codeSpan, replacementText);
			}

			emptyLinesMaintainer.Replace(codeSpan, replacementText);
		}

		/// <summary>
		/// Picks the pair whose node starts earliest, skipping doc-comment nodes; if none
		/// qualifies, the default pair with a null tree is returned.
		/// </summary>
		KeyValuePair<SyntaxTree, Node> GetTopMost(Dictionary<SyntaxTree, Node> currentNodes)
		{
			KeyValuePair<SyntaxTree, Node> topMost = new KeyValuePair<SyntaxTree, Node>();
			foreach (KeyValuePair<SyntaxTree, Node> pair in currentNodes)
			{
				if (!pair.Key.IsDocCommentNode(pair.Value))
				{
					if (topMost.Key == null)
					{
						topMost = pair;
					}
					else if (pair.Key.GetStartLocation(pair.Value) < topMost.Key.GetStartLocation(topMost.Value))
					{
						topMost = pair;
					}
				}
			}
			return topMost;
		}

		/// <summary>
		/// Rewrites a line's leading spaces and tabs when they differ from the wanted indentation,
		/// and returns the column of the first character after the new indentation. Lines at or
		/// beyond the line count return 0.
		/// </summary>
		public int IndentLine(int line, int indentation, int tabSize, bool keepTabs)
		{
			if (line >= this.FileMaintainer.Lines.Count)
				return 0;
			string curentIdent = GetLineContent(line);
			int pos = 0;
			for (; pos < curentIdent.Length && (curentIdent[pos] == ' ' || curentIdent[pos] == '\t'); pos++) ;

			string curIdentStr = curentIdent.Substring(0, pos);

			string newIndentStr = CreateIndentationString(indentation, tabSize, keepTabs);
			if (curIdentStr != newIndentStr)
			{
				// The new indentation is inserted first, so the old one now starts right after it;
				// for "\t  x" replaced by "\t\t" the second call deletes columns 3 to 6 and the
				// method returns 3.
				this.ReplaceText(line, 1, line, 1, newIndentStr);
				this.ReplaceText(line, newIndentStr.Length + 1, line, newIndentStr.Length + curIdentStr.Length + 1, string.Empty);
			}

			return newIndentStr.Length + 1;
		}

		/// <summary>
		/// With keepTabs, whole tab widths become tabs and the remainder becomes spaces:
		/// indentation 10 with tab size 4 gives two tabs and two spaces.
		/// </summary>
		private string CreateIndentationString(int indentation, int tabSize, bool keepTabs)
		{
			string newIndent;

			if (keepTabs)
			{
				int numTabs = indentation / tabSize;
				int numSpaces = indentation % tabSize;
				newIndent = new string('\t', numTabs) + new string(' ', numSpaces);
			}
			else
			{
				newIndent = new string(' ', indentation);
			}

			return newIndent;
		}
		#endregion

		public bool HasPreprocessorDirectives()
		{
			// Preprocessor directives are present when the preprocessor tree's root has any
			// children.
			return this.commentOwnershipManager.PreprocessorTree.GetChildCount(this.commentOwnershipManager.PreprocessorTree.GetRootNode()) != 0;
		}

		public bool IsPreprocessorTree(SyntaxTree ast)
		{
			return this.commentOwnershipManager.PreprocessorTree != null &&
				this.commentOwnershipManager.PreprocessorTree.Equals(ast);
		}

		/// <summary>
		/// Builds new text without recording modifications: each line loses its leading spaces and
		/// tabs and gets the indentation the maintainer gives its 1-based line number. Every line,
		/// the last included, ends with a newline.
		/// </summary>
		public string ToIndentedString(IndentationMaintainer indentationMaintainer, int tabSize, bool keepTabs)
		{
			var lines = fileMaintainer.Text.SplitInLines();
			var sb = new StringBuilder();
			for (int i = 0; i < lines.Length; i++)
			{
				int indentation = indentationMaintainer.GetIndentationForLineFixed(i + 1);

				string identStr = CreateIndentationString(indentation, tabSize, keepTabs);
				sb.Append(identStr);
				sb.AppendLine(lines[i].TrimStart(' ', '\t'));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Walks the tree in depth first order and collects the nodes that cross the given code spans
		/// and the nodes that lie in the indentation area of the spans.
		/// Nothing is collected when one of the spans is the full code span.
		/// </summary>
		/// <param name="ast"> the ast of code we are looking for the nodes</param>
		/// <param name="spans"> the spans of our interest</param>
		/// <param name="nodesInCodeSpan"> the collection in which to be stored all nodes in the code span</param>
		/// <param name="nodesInIndentationArea"> the collection in which to be stored all nodes in the indentation area</param>
		public void GetNodesInSpansWithDepthFirstOrder(SyntaxTree ast, IEnumerable<CodeSpan> spans, out HashSet<Node> nodesInCodeSpan, out HashSet<Node> nodesInIndentationArea)
		{
			nodesInCodeSpan = new HashSet<Node>();
			nodesInIndentationArea = new HashSet<Node>();
			if (spans.Any(span=>span == CodeSpan.Full))
				return;

			Stack<Node> nodes = new Stack<Node>();
			nodes.Push(ast.GetRootNode());

			bool needChildNodes = false;

			while (nodes.Count > 0)
			{
				Node topNode = nodes.Pop();

				if (spans.Any(span => IsNodeCrossingCodeSpan(ast, topNode, span)))
				{
					nodesInCodeSpan.Add(topNode);
				}
				if (spans.Any(span => IsNodeInIndentationArea(ast, topNode, span)))
				{
					nodesInIndentationArea.Add(topNode);
					needChildNodes = true;
				}

				if (needChildNodes)
				{
					// Children are pushed in reverse so they pop in document order, keeping the
					// walk depth first in source order.
					IEnumerable<Node> children = ast.GetChildNodes(topNode).Reverse();
					foreach (Node child in children)
					{
						nodes.Push(child);
					}
				}
			}
		}

		/// <summary>
		/// True when the node overlaps the span without strictly enclosing it on both sides; a node
		/// that only touches the span's start or end does not count.
		/// </summary>
		public bool IsNodeCrossingCodeSpan(SyntaxTree ast, Node node, CodeSpan codeSpan)
		{
			if (node == Node.None || ast.IsSyntheticNode(node))
			{
				return false;
			}

			Location nodeStart = GetStartLocation(ast, node);
			// some nodes for some reason do not have location
			if(!nodeStart.Exists)
				return false;

			Location nodeEnd = GetEndLocation(ast, node);

			// is located before the node we select
			if (nodeEnd <= codeSpan.StartLocation)
			{
				return false;
			}

			// is located after the node we select
			if (nodeStart >= codeSpan.EndLocation)
			{
				return false;
			}

			// encloses the whole span
			if (nodeStart < codeSpan.StartLocation && nodeEnd > codeSpan.EndLocation)
			{
				return false;
			}

			return true;
		}

		public bool IsNodeInsideCodeSpan(SyntaxTree ast, Node node, CodeSpan codeSpan)
		{
			if (node == Node.None)
			{
				return false;
			}

			Location nodeStart = GetStartLocation(ast, node);
			if (!nodeStart.Exists) // some nodes for some reason do not have location
				return false;

			Location nodeEnd = GetEndLocation(ast, node);

			// Containment includes the boundaries, so a node with the same start and end as the
			// span is inside it.
			return nodeStart >= codeSpan.StartLocation && nodeEnd <= codeSpan.EndLocation;
		}

		public bool IsNodeInIndentationArea(SyntaxTree ast, Node node, CodeSpan codeSpan)
		{
			if (node == Node.None || ast.IsSyntheticNode(node))
			{
				return false;
			}

			Location nodeStart = GetStartLocation(ast, node);
			Location nodeEnd = GetEndLocation(ast, node);
			// The span must end on or below the node's first line and start before the node ends;
			// a node whose end line is 0 always passes the second test.
			if (codeSpan.EndLine >= nodeStart.Line && (codeSpan.StartLocation < nodeEnd || nodeEnd.Line == 0))
			{
				return true;
			}
			return false;
		}

		public bool HasCommentsAroundNode(Node node,
			CommentPositionWithRespectToCodeNode commentPosition)
		{
			// Uses key presence only, so a node listed with an empty comment list still counts as
			// having comments.
			switch (commentPosition)
			{
				case CommentPositionWithRespectToCodeNode.AllSides:
					return this.commentOwnershipManager.CommentsAboveNode.ContainsKey(node) ||
						   this.commentOwnershipManager.CommentsBelowNode.ContainsKey(node) ||
						   this.commentOwnershipManager.CommentsImmediatelyBeforeNode.ContainsKey(node) ||
						   this.commentOwnershipManager.CommentsImmediatelyAfterNode.ContainsKey(node);
				case CommentPositionWithRespectToCodeNode.Top:
					return this.commentOwnershipManager.CommentsAboveNode.ContainsKey(node);
				case CommentPositionWithRespectToCodeNode.Bottom:
					return this.commentOwnershipManager.CommentsBelowNode.ContainsKey(node);
				case CommentPositionWithRespectToCodeNode.Left:
					return this.commentOwnershipManager.CommentsImmediatelyBeforeNode.ContainsKey(node);
				case CommentPositionWithRespectToCodeNode.Right:
					return this.commentOwnershipManager.CommentsImmediatelyAfterNode.ContainsKey(node);
				default:
					return false;
			}
		}
	}
}

/*
 * Moves a block's closing brace past the statement that follows it on the same line. Execute finds
 * the block at the selection, climbs to the outermost node ending with it, and checks that node's
 * next sibling. It then inserts a brace after that sibling and deletes text at the selection.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TypingAssistance {
	[Export(typeof(IEngineModule))]
	public class MoveClosingBraceCommand : CommandModuleBase {

		public static readonly string Identifier = "MoveClosingBrace";

		public override string CommandIdentifier {
			get { return Identifier; }
		}

		public override string Text {
			get {
				return "MoveClosingBrace";
			}
		}

		public override bool CanExecute(SolutionModel solutionModel, SelectionContext context) {
			return true;
		}

		public override void Execute(SolutionModel solutionModel, SelectionContext context) {
			FileModel fileModel;
			CodeSpan selection;
			if (!solutionModel.IsProjectFileEditorSelection(context, out fileModel, out selection)) { return; }
			var file = fileModel.File();
			var tree = file.Model.trees.GetAnalyzableSyntaxTreeAt(file, selection.StartLocation);
			if (tree == null) { return; }

			var statementNode = tree.GetStatementNodeAt(selection);
			if (statementNode==Node.None || !tree.IsBlockNode(statementNode)) {
				return;
			}
			var parentCodeSpan = tree.GetCodeSpan(statementNode);
			
			var parentNode = statementNode;
			var codeSpan = parentCodeSpan;
			// Climbs while each ancestor ends where the block ends. For an if statement whose body
			// is the block, the whole if statement becomes the node whose sibling is checked.
			while (parentNode != tree.GetRootNode() && codeSpan.EndLocation == parentCodeSpan.EndLocation) {
				statementNode = parentNode;
				parentNode = tree.GetParentNode(parentNode);
				parentCodeSpan = codeSpan;
				codeSpan = tree.GetCodeSpan(parentNode);
			}

			if (!tree.HasRightSisterNode(statementNode)) { return; }
			var rightSisterNode = tree.GetRightSisterNode(statementNode);
			var rightSisterCodeSpan = tree.GetCodeSpan(rightSisterNode);
			if (selection.StartLine != rightSisterCodeSpan.StartLine) { return; }
			if (!tree.IsStatementNode(rightSisterNode)) { return; }

			solutionModel.DoWithoutAutoFormat(() => {
				fileModel.SetCaretAt(rightSisterCodeSpan.EndLocation);
				// The sibling lies after the selection, so inserting here first keeps the
				// selection's coordinates valid for the deletion below.
				fileModel.ReplaceTextually(rightSisterCodeSpan.EndLocation.AsSpan(), "}");
				// Widening the end by one column also removes the character after the selection,
				// so an empty selection deletes one character.
				fileModel.ReplaceTextually(new CodeSpan(
					selection.StartLine, selection.StartColumn, selection.EndLine, selection.EndColumn + 1
					), string.Empty);
			});
		}
	}
}

/*
 * Groups comment nodes from a comments tree that sit on consecutive lines into one block. The
 * block's span covers the first node's start through the last node's end, and the doc-comment flag
 * is taken from the first node only.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.Common
{
	public class CommentBlock
	{
		private readonly SyntaxTree commentsTree;

		public CommentBlock(SyntaxTree commentsTree)
		{
			this.Nodes = new List<Node>();
			this.commentsTree = commentsTree;
			this.IsDocCommentBlock = false;
			// The -1 span marks a block that has no nodes yet.
			this.CommentBlockSpan = new CodeSpan(-1, -1, -1, -1);
		}

		public bool IsDocCommentBlock { get; private set; }
		public List<Node> Nodes { get; private set; }
		public CodeSpan CommentBlockSpan { get; private set; }

		public void AddCommentNodeToBlock(Node node)
		{
			if (this.Nodes.Count == 0)
			{
				this.Nodes.Add(node);
				this.CommentBlockSpan = new CodeSpan(this.commentsTree.GetStartLocation(node), this.commentsTree.GetEndLocation(node));

				this.IsDocCommentBlock = this.commentsTree.IsDocCommentNode(node);

				return;
			}
			// Each added node must start on the line right after the previous node ends. A gap or
			// an overlap throws ArgumentException, and the block is left unchanged.
			if (this.commentsTree.GetEndLine(this.Nodes[this.Nodes.Count - 1]) != this.commentsTree.GetStartLine(node) - 1)
			{
				throw new ArgumentException("Non-consequtive comment node added to block.");
			}

			this.Nodes.Add(node);
			this.CommentBlockSpan = new CodeSpan(this.CommentBlockSpan.StartLocation, this.commentsTree.GetEndLocation(node));
		}
	}
}

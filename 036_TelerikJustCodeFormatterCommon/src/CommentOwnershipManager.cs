using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.LanguageFrontend.VisualBasic;

namespace Telerik.JustCode.Formatter.Common
{
	public class CommentOwnershipManager
	{
		/// <summary>
		/// Dictionary from AST node to a list of comment blocks that are assigned above it.
		/// </summary>
		public Dictionary<Node, List<CommentBlock>> CommentsAboveNode { get; private set; }

		/// <summary>
		/// Dictionary from AST node to a list of comment blocks that are assigned below it.
		/// </summary>
		public Dictionary<Node, List<CommentBlock>> CommentsBelowNode { get; private set; }

		/// <summary>
		/// Dictionary from AST node to a list of comment blocks that are on the same line as the node and end before it.
		/// </summary>
		public Dictionary<Node, List<CommentBlock>> CommentsImmediatelyBeforeNode { get; private set; }

		/// <summary>
		/// Dictionary from AST node to a list of comment blocks that are on the same line as the node and start after it.
		/// </summary>
		public Dictionary<Node, List<CommentBlock>> CommentsImmediatelyAfterNode { get; private set; }

		/// <summary>
		/// The Code AST
		/// </summary>
		public SyntaxTree CodeTree
		{
			get { return code; }
		}

		/// <summary>
		/// The Comments AST
		/// </summary>
		public SyntaxTree CommentsTree
		{
			get { return comments; }
		}

		/// <summary>
		/// The Preprocessor AST
		/// </summary>
		public SyntaxTree PreprocessorTree
		{
			get { return preprocessor; }
		}

		/// <summary>
		/// The AST (code) to format
		/// </summary>
		private SyntaxTree code;

		/// <summary>
		/// An AST that all of its nodes are comments
		/// </summary>
		private SyntaxTree comments;

		/// <summary>
		/// An AST for the precompilation tokens
		/// NOTE: Currently we only care if it is empty or not.
		/// </summary>
		private SyntaxTree preprocessor;

		/// <summary>
		/// Collection of all node types that are natural comment owners and their relevant priorities in affecting comments about them
		/// A node type can be above another node type in the following list if its priority en the comment is greater than than the
		/// other node type's priority for that comment. A node type can be above another node type in the following list if there is
		/// not enough information in the comment position to relatively place it above or below the other node type. i.e comment 
		/// appears before a using statement followed by a namespace statement etc. Also since all of node types are center aligned we
		/// cannot rely on horizontal alignment either.
		/// </summary>
		private static readonly Dictionary<int, int> csNodeTypesAndPriorities = new Dictionary<int, int>
		{
			{338, 10},
			{203, 10},
			{204, 10},
			{201, 20},
			{205, 50},
			{321, 50},
			{207, 50},
			{206, 50},
			{320, 50},
			{213, 60},
			{339, 60},
			{317, 60},
			{208, 60},
			{210, 60},
			{209, 60},
			{318, 60},
			{212, 60},
			{215, 60},
			{216, 60},
			{313, 60},
			{214, 60},
			{315, 60},
		};

		/// <summary>
		/// Collection of all node types besides others in @csNodeTypesAndPriorities that are natural comment owners
		/// Note: It is now nessesary to put them here, cause they can have attribute children etc for which we make priorities
		/// for them in the above collection
		/// </summary>
		static readonly HashSet<int> csPossibleCommentContainersNodeTypes = new HashSet<int>
		{
			201,
			205,
			321,
			207,
			206,
			317,
			208,
			210,
			209,
			318,
			212,
			215,
			213,
			265,
			339,
			361,
			313,
			340,
			241,
			325,
			324,
			319,
			349,
			242,
			244,
			245,
			240,
			238,
			330,
			331,
			336,
			298,
			367,
			288,
			289,
			364,
			232,
			237,
			226,
			221,
			223,
			222,
			239,
			231,
			234,
			224,
			225,
			228,
			278,
			335,
			227,
			236,
			235,
			233,
			320,
		};

		/// <summary>
		/// Collection of all node types that are natural comment owners and their relevant priorities in affecting comments about them
		/// A node type can be above another node type in the following list if its priority en the comment is greater than than the
		/// other node type's priority for that comment. A node type can be above another node type in the following list if there is
		/// not enough information in the comment position to relatively place it above or below the other node type. i.e comment 
		/// appears before a using statement followed by a namespace statement etc. Also since all of node types are center aligned we
		/// cannot rely on horizontal alignment either.
		/// </summary>
		private static readonly Dictionary<int, int> vbNodeTypesAndPriorities = new Dictionary<int, int>
		{
			{343, 10},
			{341, 20},
			{345, 50},
			{347, 50},
			{349, 50},
			{348, 50},
			{346, 50},
			{358, 60},
			{357, 60},
			{355, 60},
			{409, 60},
			{390, 60},
			{317, 60},
			{350, 60},
			{352, 60},
			{351, 60},
			{318, 60},
			{354, 60},
			{359, 60},
			{313, 60},
			{356, 60},
		};

		/// <summary>
		/// Collection of all node types besides others in @vbNodeTypesAndPriorities that are natural comment owners
		/// Note: It is now nessesary to put them here, cause they can have attribute children etc for which we make priorities
		/// </summary>
		static readonly HashSet<int> vbPossibleCommentContainersNodeTypes = new HashSet<int>
		{
			341,
			345,
			347,
			349,
			348,
			350,
			352,
			351,
			318,
		};

		public CommentOwnershipManager(IList<SyntaxTree> asts)
		{
			this.CommentsAboveNode = new Dictionary<Node, List<CommentBlock>>();
			this.CommentsBelowNode = new Dictionary<Node, List<CommentBlock>>();
			this.CommentsImmediatelyBeforeNode = new Dictionary<Node, List<CommentBlock>>();
			this.CommentsImmediatelyAfterNode = new Dictionary<Node, List<CommentBlock>>();

			this.InitSyntaxTrees(asts);

			if (this.code != null && this.preprocessor.GetChildCount(this.preprocessor.GetRootNode()) == 0)
			{
				//If the preprocessor tree is empty 
				//we compute the mapping from codeNode to its comments node.
				this.AttachCommentsToCodeEntities();
			}
		}

		/// <summary>
		/// Attach comments to code entities.
		/// </summary>
		private void AttachCommentsToCodeEntities()
		{
			if (this.code == null || this.comments == null)
				return;

			var sortedCommentBlocks = this.GetCommentBlocksInOrderOfoccurence();
			this.AssignAllComments(sortedCommentBlocks);
		}

		/// <summary>
		/// Assing all comments of the AST to their respective code nodes in the AST.
		/// </summary>
		/// <param name="commentBlocks">A sorted by occurence comment blocks list containing all comment blocks in the comments AST.</param>
		private void AssignAllComments(List<CommentBlock> commentBlocks)
		{
			if (commentBlocks.Count == 0)
				return;

			if (ThereIsNoContentBeforeLine(commentBlocks[0].CommentBlockSpan.StartLine))
			{
				commentBlocks.RemoveAt(0);
				if (commentBlocks.Count == 0)
					return;
			}

			var nodesBearingComments = this.GetNodesBearingCommentsInOrderOfOccurence();

			var rootNodes = new List<Node>();

			for (int i = 0; i < nodesBearingComments.Count; i++)
			{
				var node = nodesBearingComments[i];
				var parentNode = this.code.GetParentNode(node);
				if (parentNode != Node.None && this.code.GetSyntaxTag(parentNode) == 200)
				{
					rootNodes.Add(node);
					AssignCommentsInSubtree(i, nodesBearingComments, commentBlocks);
				}
			}

			AssignCommentsToChildren(rootNodes, commentBlocks, true);
		}

		private bool ThereIsNoContentBeforeLine(int startLine)
		{ 
			var file = this.code.GetFile();
			for (int j = 0; j < startLine; j++)
			{ 
				if (file.GetLineContent(j).Trim() != "")
					return false;
			}
			return true;
		}

		/// <summary>
		/// NOTE: Implementation of 'Specific Recursive Algorithm to assign Comments' 
		/// </summary>
		private int AssignCommentsInSubtree(int rootIndex, IList<Node> nodesBearingComments, List<CommentBlock> commentBlocks)
		{
			var children = new List<Node>();
			var rootNode = nodesBearingComments[rootIndex];
			var rootNodeCodeSpan = this.code.GetCodeSpan(rootNode);
			int count = 0;
			var prevChild = Node.None;
			var prevChildNodeCodeSpan = CodeSpan.None;

			for (int i = rootIndex + 1; i < nodesBearingComments.Count; i++)
			{
				var child = nodesBearingComments[i];
				var childNodeCodeSpan = this.code.GetCodeSpan(child);
				if (prevChild != Node.None && prevChildNodeCodeSpan.Contains(childNodeCodeSpan))
				{
					var assignedBelowSubtree = AssignCommentsInSubtree(i - 1, nodesBearingComments, commentBlocks);
					//We increment with assignedBelowRootSubtree - 1 because most iterations of the previous recursive call were summed in count
					//previously (when i called recursively)
					i += assignedBelowSubtree - 1;
					count += assignedBelowSubtree;
				} 
				else if (rootNodeCodeSpan.Contains(childNodeCodeSpan))
				{
					count++;
					children.Add(child);
				}
				else
				{
					AssignCommentsToChildren(children, commentBlocks, false);
					return count;
				}
				prevChild = child;
				prevChildNodeCodeSpan = childNodeCodeSpan;
			}
			AssignCommentsToChildren(children, commentBlocks, false);
			return count;
		}

		private int GetAttributeSyntaxTag()
		{
			if (this.code.GetLanguage() is CSLanguage)
				return 282;
			else if (this.code.GetLanguage() is VBLanguage)
				return 282;
			return -1;
		}

		private int GetModifiersSyntaxTag()
		{
			if (this.code.GetLanguage() is CSLanguage)
				return 270;
			else if (this.code.GetLanguage() is VBLanguage)
				return 270;
			return -1;
		}

		private bool IsSingleCommentOnLine(CommentBlock commentBlock)
		{
			return !CommentLineBeginsWithCode(commentBlock.Nodes[0]) && 
				!CommentFinishesWithCode(commentBlock.Nodes.Last());
		}

		/// <summary>
		/// NOTE: Implementation of 'General Non Recursive Algorithm to assign Comments'. 
		/// </summary>
		private void AssignCommentsToChildren(IList<Node> children, List<CommentBlock> commentBlocks, bool compilationUnitChildrenFlag)
		{
			if (children == null || children.Count == 0)
				return;

			var firstChild = children[0];
			var lastChild = children[children.Count - 1];

			//children are ordered by occurence in the code like the commentNodes list (the difference between the algorithms)
			var nodesCodeSpan = this.GetNodesCodeSpan(children);
			var firstChildCodeSpan = nodesCodeSpan[firstChild];
			var lastChildCodeSpan = nodesCodeSpan[lastChild];

			var rootNode = this.code.GetParentNode(firstChild);
			var rootNodeTextSpan = rootNode != Node.None ? this.code.GetCodeSpan(rootNode) : CodeSpan.None;

			foreach (var commentBlock in commentBlocks)
			{
				var commentSpan = commentBlock.CommentBlockSpan;
				if (!commentSpan.IsStrictlyBefore(firstChildCodeSpan))
				{
					if (rootNodeTextSpan.Contains(commentBlock.CommentBlockSpan) &&
						this.code.GetSyntaxTag(firstChild) == this.GetAttributeSyntaxTag() && 
						this.code.GetSyntaxTag(rootNode) == this.GetModifiersSyntaxTag() && 
						this.IsSingleCommentOnLine(commentBlock))
					{
						var grandParent = this.code.GetParentNode(rootNode);
						this.RecordCommentOwner(commentBlock, Node.None, grandParent);
						commentBlocks.Remove(commentBlock);
					}
					break;
				}
				if (compilationUnitChildrenFlag || rootNodeTextSpan.Contains(commentBlock.CommentBlockSpan))
					//Comment is strictly before firstChild
					this.RecordCommentOwner(commentBlock, Node.None, firstChild);
			}

			//From here comming comment blocks are either after first child or above a subsequent child
			for (int i = 0; i < children.Count - 1; i++)
			{
				var currentNode = children[i];
				var nextNode = children[i + 1];
				var currentNodeCodeSpan = nodesCodeSpan[currentNode];
				var nextNodeCodeSpan = nodesCodeSpan[nextNode];
				var commentBlocksBetween = this.GetCommentsBetweenSpans(currentNodeCodeSpan, nextNodeCodeSpan, commentBlocks);
				foreach (var commentBlock in commentBlocksBetween)
				{
					this.RecordCommentOwner(commentBlock, currentNode, nextNode);
				}
			}

			//Iterate commentBlocks in reverse order cause recording may include comment removals.
			for (int i = commentBlocks.Count - 1; i >= 0; i--)
			{
				var commentBlock = commentBlocks[i];
				if (!commentBlock.CommentBlockSpan.IsStrictlyAfter(lastChildCodeSpan))
				{
					//All comment blocks that come after the last node span are below the last node
					//Comment blocks are in order of occurence so break when we meet a comment that is not after the last child's span.
					return;
				}
				if (compilationUnitChildrenFlag || rootNodeTextSpan.Contains(commentBlock.CommentBlockSpan))
					//Comment is below lastChild span and is strictly after the firstChild span
					this.RecordCommentOwner(commentBlock, lastChild, Node.None);
			}

		}

		private IDictionary<Node, CodeSpan> GetNodesCodeSpan(IList<Node> children)
		{
			var codeSpans = new Dictionary<Node, CodeSpan>(children.Count);
			foreach (var child in children)
			{
				codeSpans[child] = this.code.GetCodeSpan(child);
			}
			return codeSpans;
		}

		/// <summary>
		/// Return all comment blocks that are between code span 1 and code span 2
		/// </summary>
		private IList<CommentBlock> GetCommentsBetweenSpans(CodeSpan codeSpan1, CodeSpan codeSpan2, List<CommentBlock> commentBlocks)
		{
			//cause comment blocks come ordered from beggining of file to its end in ORIGINAL commentblocks list (they do only from start to end position)
			var commentsBetweenNodes = new List<CommentBlock>();
			int low = -1;
			int high = commentBlocks.Count;
			while (low + 1 != high)
			{
				//Binary search for the first comment block that is after the code span1 (if there is one)
				var mid = (low + high) / 2;
				var commentSpan = commentBlocks[mid].CommentBlockSpan;
				if (commentSpan.IsStrictlyAfter(codeSpan1))
				{
					high = mid;
				}
				else
				{
					low = mid;
				}
			}

			var firstCommentAfterSpan1 = high;
			low = -1;
			high = commentBlocks.Count;
			while (low + 1 != high)
			{
				//Binary search for the last comment block that is before the code span2 (if there is one)
				var mid = (low + high) / 2;
				if (commentBlocks[mid].CommentBlockSpan.IsStrictlyBefore(codeSpan2))
				{
					low = mid;
				}
				else
				{
					high = mid;
				}
			}
			var lastCommentBeforeSpan2 = low;

			for (int i = firstCommentAfterSpan1; i <= lastCommentBeforeSpan2; i++)
			{
				commentsBetweenNodes.Add(commentBlocks[i]);
			}
			return commentsBetweenNodes;
		}

		/// <summary>
		/// Record the comment block text span in the comment ownership with respect to preceding node and succeeding node.
		/// NOTE: Distance between comment and code node is measured lexically and is zero if the comment and the code node are on the
		/// same line in the source file.
		/// </summary>
		/// <param name="commentBlock">A comment block with no empty lines in between</param>
		/// <param name="precedingCurrentComment">The preceding node in the code</param>
		/// <param name="succeedingCurrentComment">The succeeding node in the code</param>
		private void RecordCommentOwner(CommentBlock commentBlock, Node precedingCurrentComment, Node succeedingCurrentComment)
		{
			var precedingCurrentCommentSpan = precedingCurrentComment != Node.None ? this.code.GetCodeSpan(precedingCurrentComment) : new CodeSpan(int.MinValue, int.MinValue, int.MinValue, int.MinValue);
			var succeedingCurrentCommentSpan = succeedingCurrentComment != Node.None ? this.code.GetCodeSpan(succeedingCurrentComment) : new CodeSpan(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);

			var commentSpan = commentBlock.CommentBlockSpan;

			if (commentBlock.IsDocCommentBlock)
			{
				//Doc comment blocks are mandatory above code elements or just below them. Further more the ast is ensured to have a comment
				//container as the precedingCurrentComment or succeedingCurrentComment.
				if (succeedingCurrentComment != Node.None)
				{
					this.AddCommentNodeToCodeNode(succeedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Top);
					return;
				}
				if (precedingCurrentComment != Node.None)
				{
					this.AddCommentNodeToCodeNode(precedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Bottom);
					return;
				}
			}
			else
			{
				var intLinesUntilPrecedingNode = precedingCurrentComment != Node.None ? commentSpan.StartLine - precedingCurrentCommentSpan.EndLine : int.MaxValue;
				var intLinesAfterSucceedingNode = succeedingCurrentComment != Node.None ? succeedingCurrentCommentSpan.StartLine - commentSpan.EndLine : int.MaxValue;
				var preceedingNodeCommentPriority = precedingCurrentComment != Node.None ? GetNodeCommentPriority(precedingCurrentComment) : -1;
				var succeedingNodeCommentPriority = succeedingCurrentComment != Node.None ? GetNodeCommentPriority(succeedingCurrentComment) : -1;

				if (intLinesUntilPrecedingNode == 0)
				{
					RecordSameineCommentOwner(commentSpan, precedingCurrentCommentSpan, precedingCurrentComment, commentBlock);
					return;
				}
				if (intLinesAfterSucceedingNode == 0)
				{
					RecordSameineCommentOwner(commentSpan, succeedingCurrentCommentSpan, succeedingCurrentComment, commentBlock);
					return;
				}
				if (intLinesUntilPrecedingNode == intLinesAfterSucceedingNode)
				{
					if (preceedingNodeCommentPriority > succeedingNodeCommentPriority)
					{
						AddCommentNodeToCodeNode(precedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Bottom);
						return;
					}
					AddCommentNodeToCodeNode(succeedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Top);
					return;
				}
				if (intLinesUntilPrecedingNode > intLinesAfterSucceedingNode)
				{
					if (preceedingNodeCommentPriority > succeedingNodeCommentPriority)
					{
						AddCommentNodeToCodeNode(precedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Bottom);
						return;
					}
					AddCommentNodeToCodeNode(succeedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Top);
					return;
				}
				if (intLinesUntilPrecedingNode < intLinesAfterSucceedingNode)
				{
					if (preceedingNodeCommentPriority >= succeedingNodeCommentPriority)
					{
						AddCommentNodeToCodeNode(precedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Bottom);
						return;
					}
					AddCommentNodeToCodeNode(succeedingCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Top);
					return;
				}
			}
		}

		private void RecordSameineCommentOwner(CodeSpan commentSpan, CodeSpan codeNodeSpan, Node sameLineWithCurrentComment, CommentBlock commentBlock)
		{
			if (commentSpan.EndColumn <= codeNodeSpan.StartColumn)
			{
				this.AddCommentNodeToCodeNode(sameLineWithCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Left);
			}
			if (commentSpan.StartColumn >= codeNodeSpan.EndColumn)
			{
				this.AddCommentNodeToCodeNode(sameLineWithCurrentComment, commentBlock, CommentPositionWithRespectToCodeNode.Right);
			}
		}

		/// <summary>
		/// Return the priority of the node in the comment ownership with respect to that node's comments
		/// </summary>
		private int GetNodeCommentPriority(Node node)
		{
			if (IsCSharp(this.code.GetLanguage()))
			{
				int priority;
				if (this.code.GetSyntaxTag(node) != 282)
				{
					if (csNodeTypesAndPriorities.TryGetValue(this.code.GetSyntaxTag(node), out priority))
						return priority;
					return 1000;
				}
				var parentPriority = this.IsAttributeOfUsefulEntity(node, csNodeTypesAndPriorities);
				if (parentPriority != Node.None)
					return csNodeTypesAndPriorities[this.code.GetSyntaxTag(parentPriority)];
				if (IsAssemblyOrModuleAttribute(node))
					return csNodeTypesAndPriorities[201];
			}
			else if (IsVisualBasic(this.code.GetLanguage()))
			{
				if (this.code.GetSyntaxTag(node) != 282)
					return vbNodeTypesAndPriorities[this.code.GetSyntaxTag(node)];

				var parentPriority = IsAttributeOfUsefulEntity(node, vbNodeTypesAndPriorities);
				if (parentPriority != Node.None)
					return vbNodeTypesAndPriorities[this.code.GetSyntaxTag(parentPriority)];
				if (IsAssemblyOrModuleAttribute(node))
					return vbNodeTypesAndPriorities[341];
			}
			return -1;
		}

		private void AddCommentNodeToCodeNode(Node codeNode, CommentBlock commentBlock, CommentPositionWithRespectToCodeNode position)
		{
			Dictionary<Node, List<CommentBlock>> result = null;
			switch (position)
			{
				case CommentPositionWithRespectToCodeNode.Top:
					result = this.CommentsAboveNode;
					break;
				case CommentPositionWithRespectToCodeNode.Bottom:
					result = this.CommentsBelowNode;
					break;
				case CommentPositionWithRespectToCodeNode.Left:
					result = this.CommentsImmediatelyBeforeNode;
					break;
				case CommentPositionWithRespectToCodeNode.Right:
					result = this.CommentsImmediatelyAfterNode;
					break;
			}
			if (!result.ContainsKey(codeNode))
				result[codeNode] = new List<CommentBlock>();
			result[codeNode].Add(commentBlock);
		}

		/// <summary>
		/// Gather all comment blocks in the comment AST and order them by starting position in the source file.
		/// NOTE: We need empty lines in between comment blocks in order to avoid the single line comment block and the mulitiline comment 
		/// block continouity problem e.g: 
		/// //Single-line Comment
		/// *Multi-line Comment
		/// </summary>
		/// <returns>A sorted by starting position comment blocks list</returns>
		private List<CommentBlock> GetCommentBlocksInOrderOfoccurence()
		{
			var result = new List<CommentBlock>();
			if (IsCSharpComment(this.comments.GetLanguage()))
			{
				ConstructCommentBlocks(
					result,
					10,
					1
					);
			}
			else if (IsVisualBasicComment(this.comments.GetLanguage()))
			{
				ConstructCommentBlocks(
					result,
					10,
					1
					);
			}
			return result;
		}

		private void ConstructCommentBlocks(List<CommentBlock> result, 
			int compilationUnitTag, int singleLineCommentTag)
		{
			CommentBlock block = null;
			foreach (Node commentNode in this.comments)
			{
				if (this.comments.GetParentNode(commentNode) == Node.None || //An ignored trivia
					this.comments.GetSyntaxTag(this.comments.GetParentNode(commentNode)) != compilationUnitTag) //A horthandicapped comment, cause we cannot 
				//account its position
					continue;

				if (this.comments.GetSyntaxTag(commentNode) == singleLineCommentTag)
				{
					if (block != null && block.CommentBlockSpan.EndLine == this.comments.GetEndLine(commentNode) - 1
						&& !this.CommentLineBeginsWithCode(commentNode))
					{
						block.AddCommentNodeToBlock(commentNode);
					}
					else
					{
						block = new CommentBlock(this.comments);
						block.AddCommentNodeToBlock(commentNode);
						result.Add(block);
					}
				}
				else
				{
					var newBlock = new CommentBlock(this.comments);
					newBlock.AddCommentNodeToBlock(commentNode);
					result.Add(newBlock);
					block = null;
				}
			}
		}

		private bool CommentLineBeginsWithCode(Node node)
		{
			string startLine = this.code.GetFile().GetLineContentBefore(this.comments.GetStartLocation(node));

			startLine = startLine.Trim();
			if (startLine != string.Empty)
			{
				return true;
			}
			return false;
		}

		private bool CommentFinishesWithCode(Node node)
		{
			//NOTE: here MultiLine comments are also considered
			if (this.comments.GetSyntaxTag(node) == 3)
			{
				var comNodeEnd = this.comments.GetEndLocation(node);
				string endLine = this.code.GetFile().GetLineContent(comNodeEnd.Line);
				endLine = endLine.Substring(comNodeEnd.Column).Trim();
				return !string.IsNullOrEmpty(endLine);
			}
			return false;
		}

		/// <summary>
		/// Gather all nodes bearing comments in order of their occurences in the code.
		/// </summary>
		/// <returns>A list containing nodes that are comments owners.</returns>
		private List<Node> GetNodesBearingCommentsInOrderOfOccurence()
		{
			var result = new List<Node>();
			foreach (Node node in code)
			{
				if (code.DoesTextuallyExist(node, true) && CanNodeCarryComments(node))
					result.Add(node);
			}
			return result;
		}

		private bool CanNodeCarryComments(Node node)
		{
			// this function checks if node can be within our priority assignment scheme
			// i.e if it's one of the well known SyntaxTags or if it contains some types in its subtree
			int syntaxTag = code.GetSyntaxTag(node);
			if (IsCSharp(this.code.GetLanguage()))
			{
				if (csNodeTypesAndPriorities.ContainsKey(syntaxTag))
					return true;
				if (syntaxTag == 282)
				{
					if (this.IsAttributeOfUsefulEntity(node, csNodeTypesAndPriorities) != Node.None || this.IsAssemblyOrModuleAttribute(node))
						return true;
				}
				else if (csPossibleCommentContainersNodeTypes.Contains(syntaxTag))  
					return true;
			}
			else if (IsVisualBasic(this.code.GetLanguage()))
			{
				if (vbNodeTypesAndPriorities.ContainsKey(syntaxTag))
					return true;
				if (syntaxTag == 282)
				{
					if (this.IsAttributeOfUsefulEntity(node, vbNodeTypesAndPriorities) != Node.None || IsAssemblyOrModuleAttribute(node))
						return true;
				}
			}
			return false;
		}

		private Node IsAttributeOfUsefulEntity(Node node, Dictionary<int, int> nodeTypesOfInterest)
		{
			var parent = code.GetParentNode(node);
			if (parent != Node.None)
			{ 
				var grandparent = code.GetParentNode(parent);
				if (grandparent != Node.None && nodeTypesOfInterest.ContainsKey(code.GetSyntaxTag(grandparent)))
					return grandparent;
			}
			return Node.None;
		}

		private bool IsAssemblyOrModuleAttribute(Node node)
		{
			if (IsCSharp(this.code.GetLanguage()))
			{
				var grandParent = this.code.GetChildNode(node, 1);
				if (grandParent != Node.None)
				{
					var grandParentTag = this.code.GetSyntaxTag(grandParent);
					if (grandParentTag == 309 && this.code.GetChildCount(grandParent) > 0 &&
						(this.code.GetIdentifier(this.code.GetChildNode(grandParent, 0)) == this.code.GetModel().identifiers.Get("assembly") ||
						this.code.GetIdentifier(this.code.GetChildNode(grandParent, 0)) == this.code.GetModel().identifiers.Get("module")))
					{
						return true;
					}
				}
			}
			else if (IsVisualBasic(this.code.GetLanguage()))
			{
				if (this.code.GetChildCount(node) > 1)
				{
					if (this.code.GetIdentifier(this.code.GetChildNode(node, 0)) == this.code.GetModel().identifiers.Get("assembly") ||
						this.code.GetIdentifier(this.code.GetChildNode(node, 0)) == this.code.GetModel().identifiers.Get("module"))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void InitSyntaxTrees(IList<SyntaxTree> asts)
		{
			foreach (var ast in asts)
			{
				if (IsCSharp(ast.GetLanguage()) || IsVisualBasic(ast.GetLanguage()))
					this.code = ast;
				else if (IsCSharpPreprocessor(ast.GetLanguage()) || IsVisualBasicPreprocessor(ast.GetLanguage()))
					this.preprocessor = ast;
				else if (IsCSharpComment(ast.GetLanguage()) || IsVisualBasicComment(ast.GetLanguage()))
					this.comments = ast;
			}
		}

		static bool IsCSharp(ILanguage language)
		{
			return language.GetNameString().Equals("C#", StringComparison.Ordinal);
		}

		static bool IsVisualBasic(ILanguage language)
		{
			return language.GetNameString().Equals("VB.NET", StringComparison.Ordinal);
		}

		static bool IsCSharpPreprocessor(ILanguage language)
		{
			return language.GetNameString().Equals("C# Preprocessor", StringComparison.Ordinal);
		}

		static bool IsVisualBasicPreprocessor(ILanguage language)
		{
			return language.GetNameString().Equals("VisualBasic.Net Preprocessor", StringComparison.Ordinal);
		}

		static bool IsCSharpComment(ILanguage language)
		{
			return language.GetNameString().Equals("C# Comments", StringComparison.Ordinal);
		}

		static bool IsVisualBasicComment(ILanguage language)
		{
			return language.GetNameString().Equals("VisualBasic.Net Comments", StringComparison.Ordinal);
		}
	}
}

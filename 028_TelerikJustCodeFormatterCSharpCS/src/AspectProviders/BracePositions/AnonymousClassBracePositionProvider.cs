using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Settings.Options;
using System.Linq;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
	internal class AnonymousClassBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
	{
		private const int ObjectInitializerExpressionTag = 360;
		private const int OpenBraceTokenTag = 150;

		private readonly bool useCurrentState;
		private readonly bool forceFormat;

		#region .ctor
		/// <summary>
		/// Standard constructor, when ChangesMaintainer have all changes done
		/// </summary>
		public AnonymousClassBracePositionProvider()
		{
			this.useCurrentState = false;
		}

		/// <summary>
		/// Extended constructor, when ChangesMaintainer don't have all changes done
		/// </summary>
        /// <param name="useCurrentState">useCurrentState - if set to false use changesMaintainer else use Ast, usualy set to true</param>
		/// <param name="forceFormat">forceFormat - if set to true, it will format all lines of the segment node (also the "simple lines")</param>
		public AnonymousClassBracePositionProvider(bool useCurrentState, bool forceFormat)
		{
			this.useCurrentState = useCurrentState;
			this.forceFormat = forceFormat;
		}
		#endregion

		#region IBracePositionProvider<CSharpCodeStyleSettings> Members

		/// <summary>
		/// Return true, if the indentation of the segment node should be changed, but not the braces
		/// </summary>
		/// <param name="segmentNode">current node</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>true, if the indentation of the segment node should be changed, but not the braces</returns>
		public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return this.ShouldProcessBody(operationContext, segmentNode);
		}

		public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (this.IsSingleLineAnonymousClass(segmentNode, operationContext))
			{
				return false;
			}

			return this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
		}

		public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (!this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
			{
				return BracePosition.SameLine;
			}

			return operationContext.Settings.BracePositionSettings.AnonymousClassBracePosition.Value;
		}

		public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (!this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
			{
				return BracePosition.SameLine;
			}

			if (operationContext.Settings.BracePositionSettings.AnonymousClassBracePosition == BracePosition.SameLine)
			{
				return BracePosition.NextLine;
			}

			return operationContext.Settings.BracePositionSettings.AnonymousClassBracePosition.Value;
		}

		/// <summary>
		/// Return true, if the indentation of the segment node should be changed, but not the braces
		/// </summary>
		/// <param name="segmentNode">current node</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>true, if the indentation of the segment node should be changed, but not the braces</returns>
		public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return this.ShouldProcessBody(operationContext, segmentNode);
		}

		private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
		{
			if (this.IsSingleLineAnonymousClass(segmentNode, operationContext))
			{
				return this.forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousClasses.Value;
			}

			return !this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
		}
		#endregion

		/// <summary>
		/// Return the node, relative to which the body node will be formatted.
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">the current node's node. See segmentNode method</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>Node</returns>
		public Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node newNode = this.GetNewNode(segmentNode, operationContext);
			if (newNode != Node.None)
			{
				return newNode;
			}

			return Node.None;
		}

		private Node GetNewNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			int tag = operationContext.Ast.GetSyntaxTag(segmentNode);
			if (tag == ObjectInitializerExpressionTag)
			{
				return operationContext.Ast.GetFirstChildNode(segmentNode);
			}
			else if (tag == OpenBraceTokenTag)
			{
				return operationContext.Ast.GetLeftSisterNode(segmentNode);
			}
			return Node.None;
		}

		/// <summary>
		/// Return indentation size of the specified node relative to the current segmentNode.
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="braceNode">segmentNode node for this method (node of the specified brace or Node.None if the brace does "NextLine")</param>
		/// <param name="segmentNode">node for the this provider</param>
		/// <param name="operationContext">FormatOperationContext</param>
		/// <param name="bracePosition">the selected brace position</param>
		/// <param name="indentationSize">the node segmentNode indetation size</param>
		/// <returns>integer representing indentation size in characters</returns>
		public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			int segmentIndentation = 0;
			int indentationSizeForBracePosition = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);

			int braceIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);

			bool indentAtAnonymousClass = this.GetIndentAtAnonymousClass(operationContext);
			if (indentAtAnonymousClass)
			{
				segmentIndentation = this.GetIndentationSizeAtAnonymousClass(segmentNode, operationContext);
			}
			else
			{
				segmentIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
			}

			return segmentIndentation + indentationSizeForBracePosition - braceIndentation;
		}

		/// <summary>
		/// Returns The indentation size of every node from children code, which belongs to segmentNode node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the indentation</param>
		/// <param name="operationContext">operation context</param>
		/// <param name="bracePosition">brace settings see<see cref="BracePosition"/></param>
		/// <param name="indentationSize">indendation size of segment node</param>
		/// <returns>integer representing indentation size in characters</returns>
		public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			Node node = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
			if (node == Node.None)
			{
				return 0;
			}

			int indentationSizeForBodyPosition = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);

			int bodyIndentation = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(node, operationContext);

			int segmentIndentation = 0;

			bool indentAtAnonymousClass = this.GetIndentAtAnonymousClass(operationContext);
			if (indentAtAnonymousClass)
			{
				segmentIndentation = this.GetIndentationSizeAtAnonymousClass(segmentNode, operationContext);
			}
			else
			{
				segmentIndentation = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
			}

			return segmentIndentation + indentationSizeForBodyPosition - bodyIndentation;
		}

		/// <summary>
		/// Get open brace of segment node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the brace</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>open brace node<see cref="Node"/></returns>
		public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
			{
				var bracesNodes = operationContext.Ast.GetChildNodes(segmentNode).Where(child => operationContext.Ast.GetSyntaxTag(child) == OpenBraceTokenTag);
				if (bracesNodes.Any())
				{
					return bracesNodes.First();
				}
			}
			return Node.None;
		}

		/// <summary>
		/// Get close brace of segment node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the brace</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>close brace node<see cref="Node"/></returns>
		public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
		}

		/// <summary>
		/// Get first node that is not brace and belongs to segment node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the node below open brace, ussualy open brace node<see cref="Node"/></param>
		/// <param name="operationContext">operation context</param>
		/// <returns>first node that is not brace and belongs to segment node<see cref="Node"/></returns>
		public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
			if (openBraceNode != Node.None)
			{
				Node newLineNode = operationContext.Ast.GetRightSisterNode(openBraceNode);
				return newLineNode;
			}
			return Node.None;
		}

		/// <summary>
		/// Get first node after segment node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the node below open brace, ussualy close brace node<see cref="Node"/></param>
		/// <param name="operationContext">operation context</param>
		/// <returns>first node after segment node<see cref="Node"/></returns>
		public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
		}

		/// <summary>
		/// Get node above close brace node
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node to get the node above brace, ussualy close brace node<see cref="Node"/></param>
		/// <param name="operationContext">operation context</param>
		/// <returns>node above close brace node<see cref="Node"/></returns>
		public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
		}

		/// <summary>
		/// Indicates if node is anonymous class
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">node to check</param>
		/// <param name="operationContext"></param>
		/// <returns>True, when the node is single line anonymous class</returns>
		public bool IsSingleLineAnonymousClass(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.IsSingleLineInitializer(segmentNode, operationContext, this.useCurrentState);
		}

		private bool GetIndentAtAnonymousClass(FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return operationContext.Settings.BracePositionSettings.IndentAtAnonymousClass.Value;
		}

		private int GetIndentationSizeAtAnonymousClass(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node node = this.GetNodeForIndentation(segmentNode, operationContext);
			if (node == Node.None)
			{
				return 0;
			}

			return BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(node, operationContext);
		}

		private Node GetNodeForIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node newNode = this.GetNewNode(segmentNode, operationContext);
			if (newNode != Node.None)
			{
				return newNode;
			}

			return Node.None;
		}

		/// <summary>
		/// Returns true when open brace should be indent 
		/// </summary>
		/// <param name="segmentNode">current node</param>
		/// <param name="operationContext">operation context</param>
		/// <param name="bracePosition">selected brace position</param>
		/// <returns>true when open brace should be indent </returns>
		public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			if (bracePosition == BracePosition.SameLine)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true when close brace should be indent 
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">current node</param>
		/// <param name="operationContext">operation context</param>
		/// <param name="bracePosition">selected brace position</param>
		/// <returns>true when close brace should be indent </returns>
		public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			// if it should be on single line, don't indent
			if (this.ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext) || !this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext))
			{
				return false;
			}

			if (bracePosition == BracePosition.SameLine)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns true when open brace should be formated/ do not change the state of changesMaintainer
		/// DO NOT CHANGE the Node state (do not call any ChangesMaintainer state changing methods).
		/// </summary>
		/// <param name="segmentNode">segmentNode node for method</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>true when open brace should be formated</returns>
		public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return this.ShouldFormatIfSingleLineInitializer(segmentNode, operationContext);
		}

		/// <summary>
		/// Returns true when close brace should be formated/ do not change the state of changesMaintainer
		/// </summary>
		/// <param name="segmentNode">node, what is formatted by the brace providers</param>
		/// <param name="operationContext">operation context</param>
		/// <param name="bracePosition">selected brace position</param>
		/// <returns>true if it should be formated</returns>
		public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			return this.ShouldProcessBody(operationContext, segmentNode);
		}

		/// <summary>
		/// Returns true when the initializer should be formated
		/// </summary>
		/// <param name="segmentNode">node</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>True if it should be formated</returns>
		private bool ShouldFormatIfSingleLineInitializer(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return this.forceFormat || operationContext.Settings.BracePositionSettings.FormatSingleLineAnonymousClasses.Value || !this.IsSingleLineAnonymousClass(segmentNode, operationContext);
		}

		/// <summary>
		/// Returns true when it should be formated on one line
		/// </summary>
		/// <param name="segmentNode">node</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>True if it should be formated on one line</returns>
		private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value && this.IsSimpleAnonymousClass(segmentNode, operationContext);
		}

		/// <summary>
		/// Simple anonymous class is the one that contains a single property
		/// </summary>
		/// <param name="segmentNode">node</param>
		/// <param name="operationContext">operation context</param>
		/// <returns>True if it's simple anonymous class</returns>
		private bool IsSimpleAnonymousClass(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			int childrenCount = operationContext.Ast.GetChildCount(segmentNode);

			return childrenCount >= 3 && childrenCount <= 4;
		}
	}
}

/*
 * Decides where the constraint entries of a generic bounds clause on a class, struct, method or
 * delegate-type declaration break onto new lines and how far they are indented. The clause node is
 * the segment, and its children tagged as bounds clause constraints are the wrap elements. The
 * clause's immediate left sibling is the previous clause: an extends clause for type declarations
 * or a parameters clause for method declarations. That previous clause anchors the first
 * constraint, while each later constraint anchors on the constraint before it. Wrap, unwrap and
 * alignment decisions mix the configured wrap style with WrappingProviderHelper logic, which gets
 * this provider back so it can query the elements.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
   /// <summary>
   /// Holds no state, so every call recomputes its answer from the AST and the modification and
   /// indentation maintainers in the operation context.
   /// </summary>
   internal class BoundsClauseWrappingProvider : IWrappingProvider<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings>
   {
      #region Public methods

      /// <summary>
      /// Wrapped constraints that span several lines are indented whatever the settings say.
      /// </summary>
      public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         return true;
      }

      /// <summary>
      /// Every bounds clause is reported as a wrapping candidate; ShouldPreWrapElement and
      /// ShouldWrapElement decide for each constraint.
      /// </summary>
      public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize)
      {
         return true;
      }

      /// <summary>
      /// Unwrapping starts at the same element as wrapping: the first constraint, or Node.None when
      /// the clause's first child is not a constraint.
      /// </summary>
      public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         return this.GetFirstWrapElement(segmentNode, operationContext);
      }

      public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
      {
         // A constraint that already began a line in the source, and whose initial state the
         // helper says to keep, is pre-wrapped without checking the style. The trailing true
         // passed to the helper marks this pre-wrap pass; ShouldWrapElement passes false.
         bool isWrappedFromStart = WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
         if (isWrappedFromStart)
         {
            return true;
         }

         var wrapStyle = this.GetWrapStyle(node, operationContext);

         return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
      }

      public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
      {
         // A constraint that already starts its line, by the rules of IsElementWrapped, needs no
         // extra break, so false is returned before the style is checked.
         if (this.IsElementWrapped(wrapElement, operationContext))
         {
            return false;
         }

         var wrapStyle = this.GetWrapStyle(node, operationContext);

         return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
      }

      public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // For a clause with constraints A, B and C this returns C. A missing segment or a clause
         // without constraints gives Node.None.
         if (segmentNode != Node.None)
         {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
               return wrapElements.Last();
            }
         }

         return Node.None;
      }

      /// <summary>
      /// Pieces joined by unwrapping get one space between them. GetWrapElementIndentationSize also
      /// reads this to add one column when aligning.
      /// </summary>
      public bool SingleSpaceAfterUnWrap { get { return true; } }

      public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // The first constraint is unwrapped onto the same anchor it wraps after, the end of the
         // previous clause. Later constraints use the helper's general rule.
         Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
         if (wrapElement == firstWrapElement)
         {
            return this.GetNodeForWrapElement(wrapElement, operationContext, true);
         }

         return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
      }

      public bool IsElementWrapped(Node wrapElement, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // The parent is the bounds clause, so firstWrapElement is its leading constraint.
         Node parentNode = operationContext.Ast.GetParentNode(wrapElement);
         Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
         Node firstWrapElement = this.GetFirstWrapElement(parentNode, operationContext);

         // Any constraint that is itself the first node on its line counts as wrapped.
         if (firstNodeOnLine == wrapElement)
         {
            return true;
         }

         // The first constraint also counts as wrapped when the line starts with the bounds clause
         // node itself. The same holds when the line starts with a childless previous clause,
         // which GetNodeForWrapFromBoundsClauseNode uses as the anchor in that case.
         if (wrapElement == firstWrapElement)
         {
            if (firstNodeOnLine == parentNode)
            {
               return true;
            }

            Node previousClause = this.GetPreviousClause(parentNode, operationContext);
            if (firstNodeOnLine == previousClause && operationContext.Ast.GetChildCount(previousClause) == 0)
            {
               return true;
            }
         }

         return false;
      }

      public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // Only direct children with the constraint tag are kept. The Where is deferred, so each
         // Any, Last, Count or ElementAt call on the result walks the children again.
         IEnumerable<Node> wrapElements = operationContext.Ast.GetChildNodes(node).Where((childNode) =>
         {
            return operationContext.Ast.GetSyntaxTag(childNode) == SyntaxTags.BOUNDS_CLAUSE_CONSTRAINT;
         });

         return wrapElements;
      }

      public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
      {
         // The wrap style chosen for the clause's declaration kind drives the helper's unwrap
         // decision.
         var wrapStyle = this.GetWrapStyle(node, operationContext);

         return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
      }

      /// <summary>
      /// Returns the node that the constraint follows and that anchors its line break. The helper
      /// uses this node to judge whether the constraint was wrapped from the start.
      /// </summary>
      public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
      {
         Node parent = operationContext.Ast.GetParentNode(wrapElement);

         // A detached constraint has no clause and therefore no anchor.
         if (parent == Node.None)
         {
            return Node.None;
         }

         Node firstWrapElement = this.GetFirstWrapElement(parent, operationContext);

         // The first constraint anchors on the end of the previous clause, and every later one on
         // the constraint to its left.
         if (wrapElement == firstWrapElement)
         {
            return this.GetNodeForWrapFromBoundsClauseNode(parent, operationContext);
         }
         else
         {
            Node nodeForWrap = this.GetNodeForWrapFromPreviousBoundsConstraint(wrapElement, operationContext);
            if (nodeForWrap != Node.None)
            {
               return nodeForWrap;
            }
         }

         return Node.None;
      }

      #endregion

      #region Private members

      private Node GetNodeForWrapFromPreviousBoundsConstraint(Node wrapElement, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // Only the immediate left sibling is used. If it is not a non-empty constraint, for
         // example a separator, Node.None is returned.
         Node previousWrapElement = operationContext.Ast.GetLeftSisterNode(wrapElement);

         if (previousWrapElement != Node.None
            && operationContext.Ast.GetSyntaxTag(previousWrapElement) == SyntaxTags.BOUNDS_CLAUSE_CONSTRAINT
            && operationContext.Ast.GetChildCount(previousWrapElement) > 0)
         {
            // The last child of the preceding constraint is taken as its bound type name and
            // narrowed to a concrete anchor node.
            Node boundTypeNameNode = operationContext.Ast.GetLastChildNode(previousWrapElement);
            return this.GetNodeFromWrapFromTypeNameNode(boundTypeNameNode, operationContext);
         }

         return Node.None;
      }

      /// <summary>
      /// Narrows a type name to the node that ends it. With type arguments, this is the last entry
      /// of a non-empty type argument list. With a type constraint, it is the type name's last
      /// child. Otherwise it is the first child.
      /// </summary>
      private Node GetNodeFromWrapFromTypeNameNode(Node typeNameNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (typeNameNode != Node.None && operationContext.Ast.GetChildCount(typeNameNode) > 0)
         {
            if (operationContext.Ast.GetSyntaxTag(typeNameNode) == SyntaxTags.TYPE_NAME_WITH_TYPE_ARGUMENTS)
            {
               Node typeArguments = operationContext.Ast.GetLastChildNode(typeNameNode);
               // When the last child is not a non-empty TYPE_ARGUMENTS list, control falls through
               // to the first-child case at the end.
               if (typeArguments != Node.None && operationContext.Ast.GetSyntaxTag(typeArguments) == SyntaxTags.TYPE_ARGUMENTS && operationContext.Ast.GetChildCount(typeArguments) > 0)
               {
                  return operationContext.Ast.GetLastChildNode(typeArguments);
               }
            }
            else if (operationContext.Ast.GetSyntaxTag(typeNameNode) == SyntaxTags.TYPE_NAME_WITH_TYPE_CONSTRAINT)
            {
               return operationContext.Ast.GetLastChildNode(typeNameNode);
            }

            Node typeNode = operationContext.Ast.GetFirstChildNode(typeNameNode);
            if (typeNode != Node.None)
            {
               return typeNode;
            }
         }

         return Node.None;
      }

      /// <summary>
      /// True when the clause belongs to one of four type-declaration kinds: class, generic-base
      /// class, class with primary-constructor initializer, or struct. The test is on the parent's
      /// syntax tag.
      /// </summary>
      private bool IsParentClassDeclaration(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (segmentNode == Node.None)
         {
            return false;
         }

         Node parentOfSegmentNode = operationContext.Ast.GetParentNode(segmentNode);

         if (parentOfSegmentNode == Node.None)
         {
            return false;
         }

         int syntaxTagOfParentSegmentNode = operationContext.Ast.GetSyntaxTag(parentOfSegmentNode);

         if (syntaxTagOfParentSegmentNode == SyntaxTags.CLASS_DECLARATION || syntaxTagOfParentSegmentNode == SyntaxTags.GENERIC_BASE_CLASS_DECLARATION ||
            syntaxTagOfParentSegmentNode == SyntaxTags.CLASS_DECLARATION_USING_PRIMARYCTORINITIALIZER || syntaxTagOfParentSegmentNode == SyntaxTags.STRUCT_DECLARATION)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// True when the clause's parent is tagged as a method, non-method or delegate-type
      /// declaration.
      /// </summary>
      private bool IsParentMethodDeclaration(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (segmentNode == Node.None)
         {
            return false;
         }

         Node parentOfSegmentNode = operationContext.Ast.GetParentNode(segmentNode);

         if (parentOfSegmentNode == Node.None)
         {
            return false;
         }

         int syntaxTagOfParentSegmentNode = operationContext.Ast.GetSyntaxTag(parentOfSegmentNode);

         if (syntaxTagOfParentSegmentNode == SyntaxTags.METHOD_DECLARATION
            || syntaxTagOfParentSegmentNode == SyntaxTags.NON_METHOD_DECLARATION
            || syntaxTagOfParentSegmentNode == SyntaxTags.DELEGATE_TYPE_DECLARATION)
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// The extends clause is tried first, and the parameters clause only when no extends clause
      /// is found.
      /// </summary>
      private Node GetPreviousClause(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         Node previousClauseNode = this.GetClassDeclarationExtendsClause(segmentNode, operationContext);

         if (previousClauseNode == Node.None)
         {
            previousClauseNode = this.GetMethodDeclarationParametersClause(segmentNode, operationContext);
         }

         return previousClauseNode;
      }

      private Node GetMethodDeclarationParametersClause(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (segmentNode == Node.None)
         {
            return Node.None;
         }

         if (this.IsParentMethodDeclaration(segmentNode, operationContext))
         {
            // Only the node right before the bounds clause is checked. If anything else sits
            // between them, no parameters clause is found.
            Node parameterClauseNode = operationContext.Ast.GetLeftSisterNode(segmentNode);

            if (parameterClauseNode != Node.None && operationContext.Ast.GetSyntaxTag(parameterClauseNode) == SyntaxTags.PARAMETERS_CLAUSE)
            {
               return parameterClauseNode;
            }
         }

         return Node.None;
      }

      private Node GetClassDeclarationExtendsClause(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (segmentNode == Node.None)
         {
            return Node.None;
         }

         if (this.IsParentClassDeclaration(segmentNode, operationContext))
         {
            // As for parameters, only the immediate left sibling can be the extends clause.
            Node extendsClauseNode = operationContext.Ast.GetLeftSisterNode(segmentNode);

            if (extendsClauseNode != Node.None && operationContext.Ast.GetSyntaxTag(extendsClauseNode) == SyntaxTags.EXTENDS_CLAUSE)
            {
               return extendsClauseNode;
            }
         }

         return Node.None;
      }

      private Node GetExtendsClauseColonNode(Node extendsClause, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // The colon must be the extends clause's first child. Otherwise Node.None is returned.
         if (operationContext.Ast.GetChildCount(extendsClause) > 0)
         {
            Node colonNode = operationContext.Ast.GetFirstChildNode(extendsClause);
            if (operationContext.Ast.GetSyntaxTag(colonNode) == SyntaxTags.COLON)
            {
               return colonNode;
            }
         }

         return Node.None;
      }

      /// <summary>
      /// Looks for the type parameter list directly left of the previous clause. A declaration with
      /// no extends or parameters clause therefore never finds its type parameters here.
      /// </summary>
      private Node GetTypeParametersNode(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         Node previousClauseNode = this.GetPreviousClause(segmentNode, operationContext);
         if (previousClauseNode != Node.None)
         {
            Node typeParametersNode = operationContext.Ast.GetLeftSisterNode(previousClauseNode);
            if (typeParametersNode != Node.None && operationContext.Ast.GetSyntaxTag(typeParametersNode) == SyntaxTags.TYPE_PARAMETERS)
            {
               return typeParametersNode;
            }
         }

         return Node.None;
      }

      private Node GetTypeParametersEndNode(Node typeParametersNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // Only a list that ends in a closing angle bracket gives an end node.
         if (operationContext.Ast.GetChildCount(typeParametersNode) > 0)
         {
            Node typeParametersEndNode = operationContext.Ast.GetLastChildNode(typeParametersNode);
            if (typeParametersEndNode != Node.None && operationContext.Ast.GetSyntaxTag(typeParametersEndNode) == SyntaxTags.ANGLE_R)
            {
               return typeParametersEndNode;
            }
         }

         return Node.None;
      }

      /// <summary>
      /// Finds the anchor for the first constraint. A childless previous clause anchors itself.
      /// Otherwise the clause's last child must be a parameters declaration, returned as is, or a
      /// type name with type arguments, narrowed to its last type argument. Any other last child
      /// gives Node.None.
      /// </summary>
      private Node GetNodeForWrapFromBoundsClauseNode(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         Node previousClauseNode = this.GetPreviousClause(segmentNode, operationContext);

         if (previousClauseNode != Node.None)
         {
            if (operationContext.Ast.GetChildCount(previousClauseNode) == 0)
            {
               return previousClauseNode;
            }

            Node lastNode = operationContext.Ast.GetLastChildNode(previousClauseNode);
            if (lastNode != Node.None)
            {
               switch (operationContext.Ast.GetSyntaxTag(lastNode))
               {
                  case SyntaxTags.PARAMETERS_DECLARATION:
                     return lastNode;

                  case SyntaxTags.TYPE_NAME_WITH_TYPE_ARGUMENTS:
                     return this.GetNodeFromWrapFromTypeNameNode(lastNode, operationContext);

                  default:
                     break;
               }
            }
         }

         return Node.None;
      }

      public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // A constraint that starts its line takes that line's fixed indentation. Otherwise the
         // helper infers an indentation for it.
         if (this.IsElementWrapped(wrapElement, operationContext))
         {
            return operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement));
         }
         else
         {
            return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
         }
      }

      /// <summary>
      /// Returns a shift to add to the constraint's current indentation, not an absolute column. A
      /// result of 0 leaves the constraint where it is.
      /// </summary>
      public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize)
      {
         var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
         int wrapElementIndentation = this.InferWrapElementIndentation(wrapElement, operationContext);

         bool isWrappedFromStart = WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

         // The indent style applies when configured directly, or when the constraint was wrapped
         // from the start and the style asks to keep already-wrapped elements indented.
         if (wrapStyle.HasFlag(WrapStyle.WrapAndIndentExceptFirstElementIfWrapped)
            || (isWrappedFromStart && wrapStyle.HasFlag(WrapStyle.WrapAndIndentExceptFirstElementIfAlreadyWrapped)))
         {
            // Target equals the declaration's indentation plus one indentation step. With a base
            // of 4, a step of 4 and a current indentation of 2, the shift is 4 + 4 - 2 = 6.
            int baseIndentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
            return baseIndentation + indentationSize - wrapElementIndentation;
         }
         else if (wrapStyle.HasFlag(WrapStyle.WrapAndIndentAlignWithFirstElement))
         {
            int indentationColumn;
            // Align mode moves the constraint under an anchor node chosen by the helper or by the
            // fallbacks in GetNodeForIndentationAtColumn.
            Node nodeForIndentationAtColumn = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

            // With no anchor to align to, the constraint is left unmoved.
            if (nodeForIndentationAtColumn == Node.None)
            {
               return 0;
            }

            int firstElementIndentation = WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentationAtColumn, operationContext);
            // With an anchor inferred at 12 and a constraint at 4, the shift is 8. It becomes 9
            // when the first constraint is itself wrapped, because of the single space after
            // unwrap.
            var indentationSizeToWrapElement = firstElementIndentation - wrapElementIndentation;

            Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
            if (this.IsElementWrapped(firstWrapElement, operationContext))
            {
               indentationSizeToWrapElement += this.SingleSpaceAfterUnWrap ? 1 : 0;
            }

            return indentationSizeToWrapElement;
         }
         else
         {
            return 0;
         }
      }

      private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, ushort indentationSize)
      {
         // The base is the inferred indentation of the declaration that owns the clause, or 0 for
         // a clause without a parent.
         Node segmentParent = operationContext.Ast.GetParentNode(segmentNode);
         if (segmentParent != Node.None)
         {
            return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.InferNodeIndentation(segmentParent, operationContext);
         }

         return 0;
      }

      /// <summary>
      /// Picks the node and column that wrapped constraints align with. The helper's choice wins,
      /// and this method's fallbacks run only otherwise.
      /// </summary>
      private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext, out int indentationColumn)
      {
         var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

         Node nodeForIndentationAtColumn = WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
         if (nodeForIndentationAtColumn != Node.None)
         {
            return nodeForIndentationAtColumn;
         }

         // HasFlag with a combined value needs both flags set. GetWrapStyle sets both when the
         // first element's initial wrap state is preserved.
         if (wrapStyle.HasFlag(CodeStyleSettings.Common.WrapStyle.WrapAndIndentKeepWrapElementsOrVerticallyAligned | CodeStyleSettings.Common.WrapStyle.WrapAndIndentVerticallyAlignIfWrapping))
         {
            Node previousClause = this.GetPreviousClause(segmentNode, operationContext);
            if (previousClause != Node.None)
            {
               if (this.IsParentClassDeclaration(segmentNode, operationContext))
               {
                  // For type declarations, alignment goes to the end column of the colon that
                  // opens the extends clause.
                  Node extendsColonNode = this.GetExtendsClauseColonNode(previousClause, operationContext);
                  if (extendsColonNode != Node.None)
                  {
                     indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, extendsColonNode);
                     return extendsColonNode;
                  }
               }

               if (this.IsParentMethodDeclaration(segmentNode, operationContext))
               {
                  // For method declarations, alignment goes to the end column of the parameters
                  // clause's last child.
                  Node parameterClauseEndNode = operationContext.Ast.GetLastChildNode(previousClause);
                  if (parameterClauseEndNode != Node.None)
                  {
                     indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, parameterClauseEndNode);
                     return parameterClauseEndNode;
                  }
               }
            }

            // Reached when no previous-clause anchor was found. The type parameter list is
            // searched next to the previous clause, so this also finds nothing when no previous
            // clause exists.
            Node typeParametersNode = this.GetTypeParametersNode(segmentNode, operationContext);
            if (typeParametersNode != Node.None)
            {
               Node typeParameterEndNode = this.GetTypeParametersEndNode(typeParametersNode, operationContext);
               if (typeParameterEndNode != Node.None)
               {
                  indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, typeParameterEndNode);
                  return typeParameterEndNode;
               }
            }
         }

         // Every path must assign the out column; 0 goes with the Node.None result.
         indentationColumn = 0;
         return Node.None;
      }

      public Node GetSecondWrapElement(Node node, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // Count enumerates every constraint and ElementAt enumerates again. For clause
         // constraints A and B this returns B, and with fewer than two constraints it returns
         // Node.None.
         IEnumerable<Node> constraints = this.GetWrapElements(node, operationContext);
         if (constraints.Count() >= 2)
         {
            return constraints.ElementAt(1);
         }
         return Node.None;
      }

      public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         // Only the very first child is inspected. If it is not a constraint, Node.None is
         // returned even when later children are constraints.
         if (operationContext.Ast.GetChildCount(segmentNode) > 0)
         {
            Node constraintNode = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (operationContext.Ast.GetSyntaxTag(constraintNode) == SyntaxTags.BOUNDS_CLAUSE_CONSTRAINT)
            {
               return constraintNode;
            }
         }
         return Node.None;
      }

      public CodeStyleSettings.Common.WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         if (segmentNode != Node.None)
         {
            // Preserving the first element's original wrap state adds both vertical-alignment
            // flags. This is the pair that GetNodeForIndentationAtColumn tests for its fallbacks.
            var wrapFirstElementIfAlreadyWrapped = WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            var result = wrapFirstElementIfAlreadyWrapped
                                  ? CodeStyleSettings.Common.WrapStyle.WrapAndIndentKeepWrapElementsOrVerticallyAligned | CodeStyleSettings.Common.WrapStyle.WrapAndIndentVerticallyAlignIfWrapping
                                  : WrapStyle.None;

            // The style configured for the declaration kind is OR-ed onto those flags. Type
            // declarations use the class setting and method declarations the method setting.
            if (this.IsParentClassDeclaration(segmentNode, operationContext))
            {
               result |= operationContext.Settings.WrappingSettings.WrapClassDeclarationBoundsClause.Value;
               return result;
            }
            else if (this.IsParentMethodDeclaration(segmentNode, operationContext))
            {
               result |= operationContext.Settings.WrappingSettings.WrapMethodDeclarationBoundsClause.Value;
               return result;
            }
         }

         // A clause whose parent matches neither kind gets WrapStyle.None, even if the preserve
         // check added alignment flags.
         return WrapStyle.None;
      }

      /// <summary>
      /// Returns the maximum column that this wrapping element can have.
      /// </summary>
      public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CodeStyleSettings.CSharp.CSharpCodeStyleSettings> operationContext)
      {
         return WrappingProviderHelper<CodeStyleSettings.CSharp.CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
      }

      #endregion
   }
}

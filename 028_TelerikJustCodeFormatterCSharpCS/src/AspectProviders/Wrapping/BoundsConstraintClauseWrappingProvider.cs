/*
 * Decides how a segment whose children contain a colon token followed by a comma-separated list is
 * wrapped, unwrapped and indented, for the formatter's wrapping engine. The wrap elements are the
 * children after the first colon, with colons and commas left out. The wrap style comes from the
 * syntax tag of the segment's grandparent and the matching wrapping setting, and most decisions
 * pass that style on to WrappingProviderHelper along with this provider. Each element is anchored
 * to the colon, the preceding comma or the previous element, and that anchor drives the
 * preserve-initial-wrap checks and unwrapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;


namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class BoundsConstraintClauseWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        #region Public Methods and Operators

        /// <summary>
        /// Returns true for every element, so any wrap element spanning several lines gets
        /// indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            return true;
        }

        /// <summary>
        /// Always reports that wrapping is needed. Whether each element is actually moved is
        /// decided per element by ShouldWrapElement and ShouldPreWrapElement.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize )
        {
            return true;
        }

        /// <summary>
        /// Returns the segment's first child, not the first element after the colon, and returns
        /// None for a None or childless segment.
        /// </summary>
        public Node GetFirstUnwrapElement( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            if( segmentNode != Node.None && operationContext.Ast.GetChildCount( segmentNode ) > 0 )
            {
                return operationContext.Ast.GetFirstChildNode( segmentNode );
            }

            return Node.None;
        }

        public bool ShouldPreWrapElement( Node wrapElement,
                                          Node node,
                                          FormatOperationContext<CSharpCodeStyleSettings> operationContext,
                                          ushort indentationSize,
                                          Func<int, int> getLineIndentation )
        {
            // The anchor is looked up with getNodeForRealWrapOperation false, so it is the colon
            // for the first element and the previous wrap element for the rest. If the helper says
            // that anchor-to-element break should be kept, the element is pre-wrapped without
            // checking the style.
            if( WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState( wrapElement, GetNodeForWrapElement( wrapElement, operationContext, false ), operationContext ) )
            {
                return true;
            }

            var wrapStyle = GetWrapStyle( node, operationContext );

            // The trailing true marks this as the pre-wrap check; ShouldWrapElement passes false
            // for the same helper call.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement( wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true );
        }


        public bool ShouldWrapElement( Node wrapElement,
                                       Node node,
                                       FormatOperationContext<CSharpCodeStyleSettings> operationContext,
                                       ushort indentationSize,
                                       Func<int, int> getLineIndentation,
                                       bool wrapInitiallyWrappedElementsOnly )
        {
            // An element that already starts its own line is not wrapped again.
            if( IsElementWrapped( wrapElement, operationContext ) )
            {
                return false;
            }

            var wrapStyle = GetWrapStyle( node, operationContext );
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement( wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false );
        }

        /// <summary>
        /// Returns None when the segment is None or nothing follows the colon.
        /// </summary>
        public Node GetLastElementToBeUnwrapped( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            if( segmentNode != Node.None )
            {
                var wrapElements = GetWrapElements( segmentNode, operationContext );
                if( wrapElements.Any() )
                {
                    return wrapElements.Last();
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Read by GetWrapElementIndentationSize, which reserves one extra column when the first
        /// element will be unwrapped.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }


      
        public int InferWrapElementIndentation( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation( wrapElement, operationContext );
        }

        public IEnumerable<Node> GetWrapElements( Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            // SkipWhile drops everything before the first colon, and the filter then removes that
            // colon and every comma. For children [T, where, :, A, ",", B] this yields [A, B];
            // with no colon, every child is skipped and the result is empty. The query is
            // deferred, so each enumeration walks the children again.
            var nonStartedWrapElements = from childNode in operationContext.Ast.GetChildNodes( node ).SkipWhile( childNode => operationContext.Ast.GetSyntaxTag( childNode ) != NodeTags.ColonToken )
                                         where operationContext.Ast.GetSyntaxTag( childNode ) != NodeTags.ColonToken && operationContext.Ast.GetSyntaxTag( childNode ) != NodeTags.CommaToken
                                         select childNode;


            return nonStartedWrapElements;
        }

    
        #endregion

        /// <summary>
        /// Uses the same wrap style as wrapping, so wrap and unwrap decisions stay consistent for a
        /// segment.
        /// </summary>
        public bool ShouldUnWrapElement( Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation )
        {
            var wrapStyle = GetWrapStyle( node, operationContext );

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement( wrapElement, wrapStyle, node, operationContext, this );
        }

        /// <summary>
        /// Finds the node an element is wrapped after. The first element always anchors on the
        /// colon when there is one. For other elements, a real wrap uses the directly preceding
        /// comma and a check uses the previous wrap element. For [A, ",", B], B gets the comma when
        /// true and A when false.
        /// </summary>
        public Node GetNodeForWrapElement( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation )
        {
            var segmentNode = operationContext.Ast.GetParentNode( wrapElement );
            var firstWrapElement = GetFirstWrapElement( segmentNode, operationContext );

            if( wrapElement == firstWrapElement )
            {
                var colonNode = GetColonNode( segmentNode, operationContext );
                if( colonNode != Node.None )
                {
                    return colonNode;
                }
            }

            if( getNodeForRealWrapOperation )
            {
                var commaNode = GetPreviousCommaNode( wrapElement, operationContext );

                if( commaNode != Node.None )
                {
                    return commaNode;
                }
            }
            else
            {
                var prevWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement( GetWrapElements( segmentNode, operationContext ), wrapElement, operationContext );
                if( prevWrapElement != Node.None )
                {
                    return prevWrapElement;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Looks only at the immediate left sibling. Anything other than a comma there, such as a
        /// second element with no separator, gives None.
        /// </summary>
        private Node GetPreviousCommaNode( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var prevNode = operationContext.Ast.GetLeftSisterNode( wrapElement );
            if( operationContext.Ast.GetSyntaxTag( prevNode ) == NodeTags.CommaToken )
            {
                return prevNode;
            }

            return Node.None;
        }
        /// <summary>
        /// Returns an offset to apply, not an absolute column: the target indentation minus the
        /// element's current indentation.
        /// </summary>
        public int GetWrapElementIndentationSize( Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize )
        {
            var wrapStyle = GetWrapStyle( segmentNode, operationContext );

            var shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState( wrapElement, GetNodeForWrapElement( wrapElement, operationContext, false ), operationContext );

            var wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation( wrapElement, operationContext );

            // With WrapAlways, or a preserved break under PreserveInitialWrapping, the element
            // goes one indentation step past its parent. For example, parent 8, step 4 and current
            // 20 give 8 + 4 - 20 = -8.
            if( wrapStyle.HasFlag( WrapStyle.WrapAlways ) || ( shouldPreserveInitialWrapState && wrapStyle.HasFlag( WrapStyle.PreserveInitialWrapping ) ) )
            {
                var baseIndentation = GetBaseIndentation( wrapElement, segmentNode, operationContext, indentationSize );
                return baseIndentation + indentationSize - wrapElementIndentation;
            }
            // Aligned style moves the element to the anchor node's indentation. For example, an
            // anchor at 10 and an element at 4 give 6, or 7 when the first element is currently
            // wrapped.
            if( wrapStyle.HasFlag( WrapStyle.WrapAlignedWithFirstElement ) )
            {
                int indentationColumn;
                var node = GetNodeForIndentationAtColumn( segmentNode, operationContext, out indentationColumn );
                if( node == Node.None )
                {
                    // With no anchor node, zero is returned, so the element is not shifted.
                    return 0;
                }

                var nodeIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation( node, operationContext );
                var indentation = nodeIndentation - wrapElementIndentation;
                var firstWrapElement = GetFirstWrapElement( segmentNode, operationContext );

                // Only the first element is checked, since unwrapping it is what shifts the column
                // every later element aligns to.
                if( IsElementWrapped( firstWrapElement, operationContext ) )
                {
                    // if the first node was wrapped -> we will unwrap it and it will have "\n\s+." after the unwrap operation
                    indentation += SingleSpaceAfterUnWrap ? 1 : 0; // count the place for this single space
                }

                return indentation;
            }

            return 0;
        }

        /// <summary>
        /// The base is the indentation of the element's parent, which is the segment itself, or 0
        /// when there is no parent.
        /// </summary>
        private int GetBaseIndentation( Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize )
        {
            var parentNode = operationContext.Ast.GetParentNode( wrapElement );

            if( parentNode != Node.None )
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation( parentNode, operationContext );
            }

            return 0;

        }

        /// <summary>
        /// The helper's choice is tried first. Under WrapInitialWrapped, it falls back to the
        /// colon, reporting the colon's end column. Otherwise the column is 0 and None is returned.
        /// </summary>
        private Node GetNodeForIndentationAtColumn( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn )
        {

            var wrapStyle = GetWrapStyle( segmentNode, operationContext );

            var nodeForIndentationAtColumn = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn( segmentNode, wrapStyle, operationContext, out indentationColumn, this );
            if( nodeForIndentationAtColumn != Node.None )
            {
                return nodeForIndentationAtColumn;
            }

            if( wrapStyle.HasFlag( WrapStyle.WrapInitialWrapped ) )
            {
                var colonNode = GetColonNode( segmentNode, operationContext );
                if( colonNode != Node.None )
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn( operationContext.Ast, colonNode );
                    return colonNode;
                }
            }

            indentationColumn = 0;
            return Node.None;
        }

        public Node GetSecondWrapElement( Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var wrapElements = GetWrapElements( node, operationContext );
            // Count and ElementAt each enumerate the deferred query, so the children are scanned
            // twice.
            if( wrapElements.Count() >= 2 )
            {
                return wrapElements.ElementAt( 1 );
            }

            return Node.None;
        }

        /// <summary>
        /// Takes the sibling right after the colon, so it depends on GetColonNode finding the colon
        /// at its fixed position.
        /// </summary>
        public Node GetFirstWrapElement( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var colonNode = GetColonNode( segmentNode, operationContext );
            if( colonNode != Node.None )
            {
                return operationContext.Ast.GetRightSisterNode( colonNode );
            }

            return Node.None;
        }

        private Node GetColonNode( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            // The colon is accepted only as the third child (index 2). A colon anywhere else gives
            // None, although GetWrapElements would still find it.
            var colonNode = operationContext.Ast.GetChildNode( segmentNode, 2 );
            if( colonNode != Node.None && operationContext.Ast.GetSyntaxTag( colonNode ) == NodeTags.ColonToken )
            {
                return colonNode;
            }

            return Node.None;
        }

        /// <summary>
        /// An element counts as wrapped when it is the first node on its line in the modified text.
        /// </summary>
        public bool IsElementWrapped( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var nodeWrapElementShouldBeAlignedTo = operationContext.ModificationsMaintainer.GetFirstNodeOnLine( operationContext.Ast, wrapElement );

            return nodeWrapElementShouldBeAlignedTo == wrapElement;
        }

        /// <summary>
        /// For the first element, the real-wrap lookup returns the colon, so unwrapping joins it
        /// back to the colon. Later elements use the helper's default.
        /// </summary>
        public Node GetNodeForUnWrap( Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var firstWrapElement = GetFirstWrapElement( segmentNode, operationContext );

            if( wrapElement == firstWrapElement )
            {
                return GetNodeForWrapElement( wrapElement, operationContext, true );
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap( wrapElement, segmentNode, operationContext );

        }

        /// <summary>
        /// The style starts as WrapInitialWrapped or DoNotWrap, depending on whether the first
        /// element's initial wrap state is preserved. The grandparent's tag then picks the setting
        /// that is OR-ed in. For a method declaration, the result is that base flag plus
        /// WrapMethodDeclarationBoundsConstraintClause.
        /// </summary>
        public WrapStyle GetWrapStyle( Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            var parentNode = operationContext.Ast.GetParentNode( segmentNode );
            if( parentNode != Node.None )
            {
                var preserveFirstWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState( segmentNode, operationContext, this );
                var wrapStyle = preserveFirstWrapState ? WrapStyle.WrapInitialWrapped : WrapStyle.DoNotWrap;

                parentNode = operationContext.Ast.GetParentNode( parentNode );
                if( parentNode != Node.None )
                {
                    switch( operationContext.Ast.GetSyntaxTag( parentNode ) )
                    {
                        case NodeTags.ClassDeclarationStatement:
                        case NodeTags.InterfaceDeclarationStatement:
                        case NodeTags.StructDeclarationStatement:
                        case NodeTags.EnumDeclarationStatement:

                            wrapStyle |= operationContext.Settings.WrappingSettings.WrapClassDeclarationBoundsConstraintClause.Value;
                            return wrapStyle;
                        case NodeTags.MethodDeclarationStatement:
                        case NodeTags.DestructorDeclarationStatement:
                        case NodeTags.OperatorDeclaration:
                            wrapStyle |= operationContext.Settings.WrappingSettings.WrapMethodDeclarationBoundsConstraintClause.Value;
                            return wrapStyle;
                    }
                }
            }


            // Reached when the segment has no parent or grandparent, or the grandparent is another
            // kind; the preserve flag is dropped here as well.
            return WrapStyle.DoNotWrap;
        }

        /// <summary>
        /// Passes the request on to the helper, which computes the element's maximum end column.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement( Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext )
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement( operationContext, wrapElement );
        }
    }
}

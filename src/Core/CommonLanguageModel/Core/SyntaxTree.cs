using System;
using System.Collections;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Abstraction;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The concrete syntax tree of one language in one file, as a language frontend fills it and the
    /// formatters and analyzers read it. Every token is a leaf node; a construct keeps its children at
    /// fixed positions, an absent optional part being a synthetic node without position (line 0).
    /// Lines and columns are 1-based and the end column is exclusive. Comments and preprocessor lines
    /// of a file are separate trees with their own language. Enumerating a tree gives all its nodes
    /// in pre-order, the root first.
    /// </summary>
    public partial class SyntaxTree : IEnumerable<Node>
    {
        struct NodeData
        {
            public int Tag;
            public int Parent;
            public int IndexInParent;
            public List<int> Children;
            public CodeSpan Span;
            public NodeKinds Kinds;
            public int Identifier;
        }

        private static readonly List<int> noChildren = new List<int>();

        private readonly List<NodeData> nodes = new List<NodeData>();
        private readonly Model model;
        private readonly FileEntry file;
        private readonly ILanguage language;

        public SyntaxTree(Model model, FileEntry file, ILanguage language, int rootTag, CodeSpan rootSpan)
        {
            this.model = model;
            this.file = file;
            this.language = language;

            // index 0 stands for Node.None
            this.nodes.Add(new NodeData { Children = noChildren });
            this.nodes.Add(new NodeData { Tag = rootTag, Span = rootSpan, Children = noChildren });
        }

        #region Building

        /// <summary>
        /// Appends a child to the parent; children keep the order in which they are added.
        /// </summary>
        public Node AddNode(Node parent, int tag, CodeSpan span, NodeKinds kinds = NodeKinds.None)
        {
            if (parent.Handle <= 0 || parent.Handle >= this.nodes.Count)
            {
                throw new ArgumentException("The parent is not a node of this tree.", "parent");
            }

            var parentData = this.Data(parent);
            if (parentData.Children == noChildren)
            {
                parentData.Children = new List<int>();
                this.nodes[parent.Handle] = parentData;
            }

            int handle = this.nodes.Count;
            this.nodes.Add(new NodeData
            {
                Tag = tag,
                Parent = parent.Handle,
                IndexInParent = parentData.Children.Count,
                Children = noChildren,
                Span = span,
                Kinds = kinds,
            });
            parentData.Children.Add(handle);

            return new Node(handle);
        }

        /// <summary>
        /// Appends the placeholder of an absent optional part: zero width, no position.
        /// </summary>
        public Node AddSyntheticNode(Node parent, int tag)
        {
            return this.AddNode(parent, tag, new CodeSpan(0, 0, 0, 0), NodeKinds.Synthetic);
        }

        public void SetCodeSpan(Node node, CodeSpan span)
        {
            var data = this.Data(node);
            data.Span = span;
            this.nodes[node.Handle] = data;
        }

        /// <summary>
        /// Gives the node the kinds besides those it has.
        /// </summary>
        public void AddKinds(Node node, NodeKinds kinds)
        {
            var data = this.Data(node);
            data.Kinds |= kinds;
            this.nodes[node.Handle] = data;
        }

        /// <summary>
        /// Sets the identifier (an id of the model's identifier table) that the node names.
        /// </summary>
        public void SetIdentifier(Node node, int identifier)
        {
            var data = this.Data(node);
            data.Identifier = identifier;
            this.nodes[node.Handle] = data;
        }

        #endregion

        #region Owners

        public Model GetModel()
        {
            return this.model;
        }

        public FileEntry GetFile()
        {
            return this.file;
        }

        public ILanguage GetLanguage()
        {
            return this.language;
        }

        #endregion

        #region Navigation

        public Node GetRootNode()
        {
            return new Node(1);
        }

        public Node GetParentNode(Node node)
        {
            return new Node(this.Data(node).Parent);
        }

        public int GetChildCount(Node node)
        {
            return this.Data(node).Children.Count;
        }

        /// <summary>
        /// The child at the index, or None when there is no such child.
        /// </summary>
        public Node GetChildNode(Node node, int index)
        {
            var children = this.Data(node).Children;
            if (index < 0 || index >= children.Count)
            {
                return Node.None;
            }

            return new Node(children[index]);
        }

        public IEnumerable<Node> GetChildNodes(Node node)
        {
            foreach (int child in this.Data(node).Children)
            {
                yield return new Node(child);
            }
        }

        public Node GetFirstChildNode(Node node)
        {
            return this.GetChildNode(node, 0);
        }

        public Node GetLastChildNode(Node node)
        {
            return this.GetChildNode(node, this.GetChildCount(node) - 1);
        }

        public Node GetLeftSisterNode(Node node)
        {
            var data = this.Data(node);
            if (data.Parent == 0)
            {
                return Node.None;
            }

            return this.GetChildNode(new Node(data.Parent), data.IndexInParent - 1);
        }

        public Node GetRightSisterNode(Node node)
        {
            var data = this.Data(node);
            if (data.Parent == 0)
            {
                return Node.None;
            }

            return this.GetChildNode(new Node(data.Parent), data.IndexInParent + 1);
        }

        public bool HasRightSisterNode(Node node)
        {
            return this.GetRightSisterNode(node) != Node.None;
        }

        /// <summary>
        /// The innermost statement that holds the span; None when no statement does. A node's end is after
        /// it: a caret there is in what follows or holds the node.
        /// </summary>
        public Node GetStatementNodeAt(CodeSpan span)
        {
            Node statement = Node.None;
            for (Node node = this.GetRootNode(); node != Node.None; )
            {
                if (this.IsStatementNode(node))
                {
                    statement = node;
                }

                Node inner = Node.None;
                foreach (var child in this.GetChildNodes(node))
                {
                    if (!this.IsSyntheticNode(child) && this.GetCodeSpan(child).Contains(span) && this.GetCodeSpan(child).EndLocation != span.StartLocation)
                    {
                        inner = child;
                        break;
                    }
                }

                node = inner;
            }

            return statement;
        }

        /// <summary>
        /// The node that follows in pre-order (children before right sisters), or None after the last.
        /// </summary>
        public Node GetNextNode(Node node)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            if (this.GetChildCount(node) > 0)
            {
                return this.GetFirstChildNode(node);
            }

            for (Node current = node; current != Node.None; current = this.GetParentNode(current))
            {
                Node sister = this.GetRightSisterNode(current);
                if (sister != Node.None)
                {
                    return sister;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// The node that follows in pre-order; None once the walk has reached endNode.
        /// </summary>
        public Node GetNextNode(Node node, Node endNode)
        {
            if (node == endNode)
            {
                return Node.None;
            }

            return this.GetNextNode(node);
        }

        public void ApplyActionToChildrenIfNotSynthetic(Node node, Action<Node> action)
        {
            foreach (int child in this.Data(node).Children.ToArray())
            {
                if (!this.IsSyntheticNode(new Node(child)))
                {
                    action(new Node(child));
                }
            }
        }

        #endregion

        #region Kinds

        public int GetSyntaxTag(Node node)
        {
            return this.Data(node).Tag;
        }

        public bool IsSyntheticNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.Synthetic) != 0;
        }

        public bool IsBlockNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.Block) != 0;
        }

        public bool IsStatementNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.Statement) != 0;
        }

        public bool IsLiteralNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.Literal) != 0;
        }

        public bool IsKeywordNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.Keyword) != 0;
        }

        public bool IsDocCommentNode(Node node)
        {
            return (this.Data(node).Kinds & NodeKinds.DocComment) != 0;
        }

        /// <summary>
        /// True when the node has a position in the text; with nonEmpty it must also cover some text.
        /// </summary>
        public bool DoesTextuallyExist(Node node, bool nonEmpty)
        {
            if (node == Node.None)
            {
                return false;
            }

            CodeSpan span = this.Data(node).Span;
            if (!span.StartLocation.Exists)
            {
                return false;
            }

            return !nonEmpty || span.StartLocation < span.EndLocation;
        }

        /// <summary>
        /// The id in the model's identifier table of the name the node stands for; 0 when it names none.
        /// </summary>
        public int GetIdentifier(Node node)
        {
            return this.Data(node).Identifier;
        }

        #endregion

        #region Positions

        public CodeSpan GetCodeSpan(Node node)
        {
            return this.Data(node).Span;
        }

        public Location GetStartLocation(Node node)
        {
            return this.Data(node).Span.StartLocation;
        }

        public Location GetEndLocation(Node node)
        {
            return this.Data(node).Span.EndLocation;
        }

        public int GetStartLine(Node node)
        {
            return this.Data(node).Span.StartLine;
        }

        public int GetStartColumn(Node node)
        {
            return this.Data(node).Span.StartColumn;
        }

        public int GetEndLine(Node node)
        {
            return this.Data(node).Span.EndLine;
        }

        public int GetEndColumn(Node node)
        {
            return this.Data(node).Span.EndColumn;
        }

        #endregion

        public IEnumerator<Node> GetEnumerator()
        {
            for (Node node = this.GetRootNode(); node != Node.None; node = this.GetNextNode(node))
            {
                yield return node;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private NodeData Data(Node node)
        {
            if (node.Handle <= 0 || node.Handle >= this.nodes.Count)
            {
                // None and handles of other trees have no children, no parent and no position.
                return this.nodes[0];
            }

            return this.nodes[node.Handle];
        }
    }
}

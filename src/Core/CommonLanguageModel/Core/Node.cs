using System;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A handle to one node of a SyntaxTree; the tree answers every question about it.
    /// The default value is None.
    /// </summary>
    public struct Node : IEquatable<Node>
    {
        public static readonly Node None = new Node();

        private readonly int handle;

        internal Node(int handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// The 1-based index of the node in its tree; 0 for None.
        /// </summary>
        internal int Handle
        {
            get { return this.handle; }
        }

        public bool Equals(Node other)
        {
            return this.handle == other.handle;
        }

        public override bool Equals(object obj)
        {
            return obj is Node && this.Equals((Node)obj);
        }

        public override int GetHashCode()
        {
            return this.handle;
        }

        public static bool operator ==(Node left, Node right)
        {
            return left.handle == right.handle;
        }

        public static bool operator !=(Node left, Node right)
        {
            return left.handle != right.handle;
        }

        public override string ToString()
        {
            return this.handle == 0 ? "Node.None" : "Node " + this.handle;
        }
    }
}

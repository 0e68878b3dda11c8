/*
 * A directory tree node: a display name, the directory's path and a list of child nodes that is
 * created only when first needed.
 */
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.ComponentModel
{
    public class DirectoryTreeNode
    {
        /// <summary>
        /// Stays null until children are set, added or cleared, so Children returns null for a node
        /// that never had any.
        /// </summary>
        private List<DirectoryTreeNode> children;

        public FilePath DirectoryFilePath { get; set; }

        public string Name { get; set; }

        public DirectoryTreeNode(string name, FilePath directoryFilePath)
        {
            DirectoryFilePath = directoryFilePath;
            Name = name;
        }

        public IEnumerable<DirectoryTreeNode> Children 
        {
            get
            {
                return children;
            }

            set
            {
                if (value == null)
                {
                    children = null;
                }
                else
                {
                    // Copies the sequence into a new list. Later AddChild calls therefore leave
                    // the caller's collection unchanged, and a lazy query is evaluated only once,
                    // here.
                    children = value.ToList();
                }
            }
        }

        public void AddChild(DirectoryTreeNode node)
        {
            EnsureChildrenIsInitialized();

            children.Add(node);
        }

        public void Clear()
        {
            EnsureChildrenIsInitialized();

            children.Clear();
        }

        private void EnsureChildrenIsInitialized()
        {
            if (children == null)
            {
                children = new List<DirectoryTreeNode>();
            }
        }
    }
}

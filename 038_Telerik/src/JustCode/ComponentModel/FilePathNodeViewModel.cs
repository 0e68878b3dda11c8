/*
 * A tree-node view model bound to a file path. It raises a change notification when the path is
 * replaced, and IsProject tells whether the node's path is the directory that holds its project
 * file. Equality and hashing combine the base class's result with the path, so nodes that are
 * equal also hash alike.
 */
using System;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.ComponentModel
{
    /// <summary>
    /// Represents node that binds to a file path.
    /// </summary>
    public class FilePathNodeViewModel : NodeViewModel
    {
        private FilePath filePath;
        
        /// <summary>
        /// Uses the path's file name as the display name.
        /// </summary>
        public FilePathNodeViewModel(FilePath filePath)
            : this(filePath.FileName, filePath)
        {
        }

        public FilePathNodeViewModel(string displayName, FilePath filePath)
            : base(displayName)
        {
            this.filePath = filePath;
        }

        public FilePath FilePath
        {
            get
            {
                return filePath;	
            }
            set 
            {
                // Assigning an equal path raises no notification.
                if (filePath != value)
                {
                    filePath = value;
                    OnPropertyChanged("FilePath");
                }
            }
        }

        public bool IsProject
        {
            get
            {
                // Compares the project file's directory with the node path case-insensitively,
                // after NormalizeDirectory trims one trailing '/' from each.
                string projectPath = System.IO.Path.GetDirectoryName(filePath.ProjectFullName);

                return string.Equals(this.NormalizeDirectory(projectPath), this.NormalizeDirectory(filePath.Path), StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool Equals(FilePathNodeViewModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return base.Equals(other) && Equals(other.filePath, this.filePath);
        }
            
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return Equals(obj as FilePathNodeViewModel);
        }

        public override int GetHashCode()
        {
            // The base hash is scaled before the XOR so the two parts do not cancel when they are
            // equal. A path that IsNone contributes 0.
            return (base.GetHashCode() * 397) ^ (!this.filePath.IsNone ? this.filePath.GetHashCode() : 0);
        }

        private string NormalizeDirectory(string directory)
        {
            // Only the alternate separator '/' is trimmed, and only one of it: "a/b/" becomes
            // "a/b", while "a/b" comes back unchanged.
            var index = directory.LastIndexOf(System.IO.Path.AltDirectorySeparatorChar);

            return index != -1 && index == directory.Length - 1 ? directory.Substring(0, directory.Length - 1) : directory;
        }
    }
}

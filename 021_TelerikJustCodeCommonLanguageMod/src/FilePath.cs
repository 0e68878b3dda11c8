/*
 * Identifies a file by its path together with the full name of the project that owns it, comparing
 * both parts case-insensitively, and serializes as a data contract. The hash is cached in a field.
 * The constructor fills that cache and the setters clear it, and Equals uses it to reject
 * mismatches early. ProjectName is derived lazily from the project full name and cached in the
 * same way.
 */
using System;
using System.Runtime.Serialization;

using Telerik.JustCode.FileSystemService;

namespace Telerik.JustCode.CommonLanguageModel
{
	[DataContract]
    public struct FilePath : IComparable<FilePath>, IEquatable<FilePath>
    {
		[DataMember]
		string path;
		[DataMember]
        string projectFullName;
        /// <summary>
        /// Not a data member, so after deserialization it is rebuilt from projectFullName on the
        /// first read.
        /// </summary>
        string projectName;
        /// <summary>
        /// Cached result of GetHashCode, and a data member, so a deserialized value keeps it; null
        /// means recompute. The Path and ProjectFullName setters reset it to null.
        /// </summary>
        [DataMember]
        int? hashCode;

        public string Path
        {
            get { return path; }
            set { path = value; hashCode = null; }
        }

        public string ProjectName
        {
            get
            {
                // Example: C:\src\App\ first loses its trailing backslash, then the text after the
                // last backslash gives App. A value with no backslash is used whole, and null or
                // empty gives an empty string.
                if (projectName != null) return projectName;

                if (projectFullName != null && projectFullName.Length > 0)
                {
                    var fullName = projectFullName;
                    if (fullName[fullName.Length - 1] == '\\')
                        fullName = fullName.Substring(0, fullName.Length - 1);

                    var lastIndexOfBackslash = fullName.LastIndexOf('\\');
                    projectName = lastIndexOfBackslash == -1 ? fullName : fullName.Substring(lastIndexOfBackslash + 1);
                    return projectName;
                }

                projectName = "";
                return projectName;
            }
        }
		
		public string ProjectFullName
        {
            get { return projectFullName; }
            set { projectFullName = value; hashCode = null; projectName = null; }
        }


        public FilePath(string path) : this(path, null)
        {

        }

        public FilePath(string path, string project) : this()
        {
            this.path = path;
            this.projectFullName = project;
            // Fills the hash cache at construction, so comparisons between constructed values can
            // take the early exit in Equals.
            GetHashCode();
        }

        /// <summary>
        /// Default value with a null path and a null project; any FilePath whose path and project
        /// are both null counts as None.
        /// </summary>
        public static readonly FilePath None = new FilePath();

        public bool IsNone { get { return Equals(None); } }

        public string FileName
        {
            get { return FileSystemServiceFactory.Service.GetFileName(Path); }
        }

        public string DirectoryName
        {
            get { return FileSystemServiceFactory.Service.GetDirectoryName(Path); }
        }

        public bool Equals(FilePath other)
        {
            // Differing cached hashes prove inequality, because equal values hash alike under the
            // same case-insensitive comparer. When either cache is empty, the string comparison
            // decides.
            if (hashCode != null && other.hashCode != null)
                if (hashCode.Value != other.hashCode.Value)
                    return false;

            return StringComparer.OrdinalIgnoreCase.Equals(other.Path, Path) &&
                   StringComparer.OrdinalIgnoreCase.Equals(other.ProjectFullName, ProjectFullName);
        }
		
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(FilePath)) return false;
            return Equals((FilePath)obj);
        }

        public override int GetHashCode()
        {
            // Combines the case-insensitive hashes of path and project, treating null as 0, so
            // values that differ only in letter case hash the same.
            if (hashCode == null)
                hashCode = ((Path != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Path) : 0) * 397) ^ (ProjectFullName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(ProjectFullName) : 0);

            return hashCode.Value;
        }

        public static bool operator ==(FilePath left, FilePath right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(FilePath left, FilePath right)
        {
            return !left.Equals(right);
        }

        public int CompareTo(FilePath other)
        {
            // Nulls are ordered as empty strings; the path decides first and the project only
            // breaks ties.
            int pathCompareResult = StringComparer.OrdinalIgnoreCase.Compare(Path ?? "", other.Path ?? "");
            if (pathCompareResult != 0)
                return pathCompareResult;

            return StringComparer.OrdinalIgnoreCase.Compare(ProjectFullName ?? "", other.ProjectFullName ?? "");
        }

        public override string ToString()
        {
            return "'" + (Path ?? "Null Path") + "'"
                   + (ProjectFullName == null ? "" : " in '" + ProjectFullName + "'");
        }
    }
}

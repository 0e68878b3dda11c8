/*
 * Records one marker found in source: the line content, file and code span held by the base class,
 * plus the ID of the pattern that matched. Equality and hashing are extended to include that ID.
 */
using System;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeNavigation.Data
{
    [DataContract]
    public class ToDoSourceEntity : LineContentSourceEntity
    {
        public ToDoSourceEntity(Guid patternId, string line, FilePath filePath, CodeSpan codeSpan)
            : base(line, filePath, codeSpan)
        {
            this.PatternId = patternId;
        }

        [DataMember]
        public Guid PatternId { get; set; }

        #region Equals
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj.GetType() != typeof(ToDoSourceEntity))
            {
                return false;
            }

            return this.Equals((ToDoSourceEntity)obj);
        }

        public bool Equals(ToDoSourceEntity other)
        {
            if (!base.Equals((SourceEntity)other))
            {
                return false;
            }

            return this.PatternId.Equals(other.PatternId);
        }
        #endregion

        /// <summary>
        /// Mixes PatternId into the base hash by multiplying by 29 and adding, so entities that
        /// differ only in their pattern usually hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            hashCode = (29 * hashCode) + this.PatternId.GetHashCode();
            return hashCode;
        }
    }
}

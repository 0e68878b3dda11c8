using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Identifies an IDE command by its command group and its id within the group, as the IDE
    /// passes them to the package. Two values are equal when both parts are.
    /// </summary>
    public struct VSUniqueGuidId : IEquatable<VSUniqueGuidId>
    {
        private readonly Guid guid;
        private readonly int id;

        public VSUniqueGuidId(Guid guid, int id)
        {
            this.guid = guid;
            this.id = id;
        }

        public bool Equals(VSUniqueGuidId other)
        {
            return guid == other.guid && id == other.id;
        }

        public override bool Equals(object obj)
        {
            return obj is VSUniqueGuidId && Equals((VSUniqueGuidId)obj);
        }

        public override int GetHashCode()
        {
            return guid.GetHashCode() ^ id;
        }
    }
}

/*
 * Wraps a string as a settings key whose equality and hash come only from that string, so two
 * instances built from the same text match as dictionary keys.
 */
using System;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class CodeStyleOptionKey : IEquatable<CodeStyleOptionKey>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeStyleOptionKey"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public CodeStyleOptionKey(string key)
        {
            Telerik.JustCode.Argument.MustNotBeNullOrEmpty(key, "key");

            this.Key = key;
        }

        internal string Key { get; private set; }

        public override int GetHashCode()
        {
            return this.Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            // This overload also demands the exact same runtime type, so through it a derived key
            // never equals a base key.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((CodeStyleOptionKey)obj);
        }

        public bool Equals(CodeStyleOptionKey other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // object.Equals on two strings compares their characters ordinally, so keys that
            // differ only in case are different keys.
            return object.Equals(this.Key, other.Key);
        }
    }
}

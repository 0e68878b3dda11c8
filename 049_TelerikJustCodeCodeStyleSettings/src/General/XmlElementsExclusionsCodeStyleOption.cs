/*
 * Concrete list option for element exclusions, with implicit conversions to and from a list of
 * string options. Equality ignores order: two lists match when they have the same count and their
 * sorted copies match pair by pair. The hash uses only the count, so it stays consistent with that
 * order-free equality.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public sealed class XmlElementsExclusionsCodeStyleOption : XmlElementsCodeStyleOption
    {
        #region ISettingsOption<T> Members

        public static implicit operator List<StringSettingsOption>(XmlElementsExclusionsCodeStyleOption value)
        {
            return value.Value;
        }

        public static implicit operator XmlElementsExclusionsCodeStyleOption(List<StringSettingsOption> value)
        {
            // Wraps the given list instance itself, not a copy.
            return new XmlElementsExclusionsCodeStyleOption { Value = value };
        }

        #endregion

        #region Equality

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            // Equal lists always have the same count. For example, ["b","a"] and ["a","b"] both
            // hash to 2.
            return Value.Count;
        }

        public override bool Equals(ISettingsOption<List<StringSettingsOption>> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The runtime types must match exactly, so another subclass holding the same list is
            // not equal.
            if (GetType() != other.GetType())
            {
                return false;
            }
            else
            {
                if (Value.Count != other.Value.Count)
                {
                    return false;
                }

                // Sorting copies leaves the stored lists in their original order.
                var list = new List<StringSettingsOption>(Value);
                var otherList = new List<StringSettingsOption>(other.Value);

                list.Sort((StringSettingsOption x, StringSettingsOption y) =>
                {
                    // string.CompareTo is culture-sensitive. Sorting both sides makes the
                    // comparison behave like a multiset: ["a","a","b"] against ["a","b","b"] has
                    // matching counts but fails at the second pair.
                    return x.Value.CompareTo(y.Value);
                });

                otherList.Sort((StringSettingsOption x, StringSettingsOption y) =>
                {
                    return x.Value.CompareTo(y.Value);
                });

                // Pairs are compared with StringSettingsOption's own equality.
                return list.SequenceEqual(otherList);
            }
        }

        public override bool Equals(object obj)
        {
            var value = obj as XmlElementsExclusionsCodeStyleOption;

            if (value == null)
            {
                return false;
            }

            return Equals(value);
        }

        #endregion
    }
}

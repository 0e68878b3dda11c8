/*
 * Option holding using directives to import. It equals another option of the same type when both
 * lists hold the same items in any order, and it converts implicitly to and from its list.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public sealed class UsingDirectivesToBeImportedCodeStyleOption : UsingDirectivesCodeStyleOption
    {
        public static implicit operator List<StringSettingsOption>(UsingDirectivesToBeImportedCodeStyleOption value)
        {
            return value.Value;
        }

        public static implicit operator UsingDirectivesToBeImportedCodeStyleOption(List<StringSettingsOption> value)
        {
            return new UsingDirectivesToBeImportedCodeStyleOption { Value = value };
        }

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            // Hashing by count alone agrees with the order-free Equals, since equal lists always
            // have equal counts.
            return Value.Count;
        }

        public override bool Equals(ISettingsOption<List<StringSettingsOption>> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (this.GetType() == other.GetType())
            {
                if (this.Value.Count != other.Value.Count)
                {
                    return false;
                }

                // Both lists are copied before sorting so each option's Value keeps its order. For
                // example, [B, A] and [A, B] become [A, B] on both sides.
                var value1 = new List<StringSettingsOption>(this.Value);
                var value2 = new List<StringSettingsOption>(other.Value);

                var comparer = new UsingDirectivesCodeStyleOption.UsingDirectivesComparer();
                value1.Sort(comparer);
                value2.Sort(comparer);

                return value1.SequenceEqual(value2);
            }


            return false;
        }

        public override bool Equals(object obj)
        {
            // as yields null for any other type, including the sibling option class, so an option
            // of another type never compares equal here.
            var other = obj as UsingDirectivesToBeImportedCodeStyleOption;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }
    }
}

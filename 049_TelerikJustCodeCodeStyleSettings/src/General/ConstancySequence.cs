/*
 * Holds the ordered constancy names that item groups are split and labelled by: Constant,
 * Read-Only and Non-Constant by default. Current gives the list set through Configure, or the
 * fixed default before any Configure call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class ConstancySequence : Sequence
    {
        public const string ConstantName = "Constant";
        /// <summary>
        /// The hyphen keeps the name a single token when ItemGroup.FromString splits a group's text
        /// on spaces.
        /// </summary>
        public const string ReadOnlyName = "Read-Only";
        public const string NonConstantName = "Non-Constant";

        private static ConstancySequence current;
        private static ConstancySequence @default = new ConstancySequence();

        private ConstancySequence(IEnumerable<string> items)
            : base(items)
        {
        }

        private ConstancySequence()
        {
            GetDefaultItems().ToList().ForEach(x => this.items.Add(x));
        }

        public static ConstancySequence Current
        {
            get
            {
                if (current != null)
                {
                    return current;
                }

                return @default;
            }
        }

        /// <summary>
        /// The first call copies the list into a new instance. Any later call swaps in the caller's
        /// list itself, so later edits to that list reach Current.
        /// </summary>
        public static void Configure(List<string> settingValue)
        {
            if (current == null)
            {
                current = new ConstancySequence(settingValue);
            }
            else
            {
                current.items = settingValue;
            }
        }

        public static ConstancySequence Default
        {
            get { return @default; }
        }

        public static IEnumerable<string> GetDefaultItems()
        {
            var loadItems = new List<string>
            {
                 ConstantName,
                 ReadOnlyName,
                 NonConstantName
            };

            return loadItems;
        }
    }
}

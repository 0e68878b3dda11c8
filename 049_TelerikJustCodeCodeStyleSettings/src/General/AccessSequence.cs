/*
 * Holds the ordered access-level names used to classify item groups, with a fixed default of five
 * names and an optional configured list. Current returns the configured instance once Configure
 * has run and the default otherwise. Until settings are loaded, readers see the default.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class AccessSequence : Sequence
    {
        public const string PublicName = "Public";
        public const string InternalName = "Internal";
        public const string ProtectedInternalName = "Protected-Internal";
        public const string ProtectedName = "Protected";
        public const string PrivateName = "Private";

        private static AccessSequence current;
        private static AccessSequence @default = new AccessSequence();

        public static AccessSequence Default
        {
            get { return @default; }
        }

        private AccessSequence(IEnumerable<string> items)
            : base(items)
        {
        }

        private AccessSequence()
        {
            GetDefaultItems().ToList().ForEach(x => this.items.Add(x));
        }

        public static AccessSequence Current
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
        /// The first call copies settingValue into a new instance. Later calls replace that
        /// instance's items with the caller's list object itself, so later edits to that list show
        /// through Current.Items.
        /// </summary>
        public static void Configure(List<string> settingValue)
        {
            if (current == null)
            {
                current = new AccessSequence(settingValue);
            }
            else
            {
                current.items = settingValue;
            }
        }

        public static IEnumerable<string> GetDefaultItems()
        {
            var loadItems = new List<string>
            {
                 PublicName,
                 InternalName,
                 ProtectedInternalName,
                 ProtectedName,
                 PrivateName
            };

            return loadItems;
        }
    }
}

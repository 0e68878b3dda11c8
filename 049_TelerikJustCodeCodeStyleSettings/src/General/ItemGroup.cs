/*
 * Describes one group of members by a name plus optional access, static and constancy qualifiers,
 * and converts it to and from the space-separated text "Access Static Constancy Name". Each split
 * method expands one group into one copy per entry of the current sequence for a qualifier, clears
 * that qualifier's split flag and marks each copy mergeable. FromString matches qualifiers against
 * the default sequences, while the splits use the current, configured ones. Ordering between
 * groups uses only Id.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
namespace Telerik.JustCode.CodeStyleSettings.General
{
    public class ItemGroup : IComparable<ItemGroup>
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Access { get; set; }

        public string Static { get; set; }

        public string Constancy { get; set; }

        /// <summary>
        /// Set only by the split methods, which mark each piece mergeable; Copy carries it over.
        /// </summary>
        public bool CanMerge { get; private set; }

        public bool CanSplitByAccess { get; set; }

        public bool CanSplitByStatic { get; set; }

        public bool CanSplitByConstancy { get; set; }

        public static ConstancySequence ConstancySequence
        {
            get { return General.ConstancySequence.Current; }
        }

        public static AccessSequence AccessSequence
        {
            get { return General.AccessSequence.Current; }
        }

        public static StaticSequence StaticSequence
        {
            get { return General.StaticSequence.Current; }
        }

        #region Split methods

        public IEnumerable<ItemGroup> SplitByConstancy()
        {
            if (!this.CanSplitByConstancy)
            {
                throw new InvalidOperationException("Cannot split by constancy this item group.");
            }

            // Uses Current, so a configured list changes the pieces. With the default sequence
            // this yields three groups, Constant, Read-Only and Non-Constant, in that order.
            var constancyItems = ItemGroup.ConstancySequence.Items;

            var result = new List<ItemGroup>();
            foreach (var constancy in constancyItems)
            {
                var itemGroup = this.Copy();
                itemGroup.Constancy = constancy;
                itemGroup.Name = this.Name;
                // Clearing the flag stops a piece from being split again on the same qualifier,
                // where the guard above would throw.
                itemGroup.CanSplitByConstancy = false;
                itemGroup.CanMerge = true;
                result.Add(itemGroup);
            }

            return result;
        }

        public IEnumerable<ItemGroup> SplitByStatic()
        {
            if (!this.CanSplitByStatic)
            {
                throw new InvalidOperationException("Cannot split by static this item group.");
            }

            var staticItems = ItemGroup.StaticSequence.Items;

            var result = new List<ItemGroup>();
            foreach (var staticKeyword in staticItems)
            {
                var itemGroup = this.Copy();
                itemGroup.Static = staticKeyword;
                itemGroup.Name = this.Name;
                itemGroup.CanSplitByStatic = false;
                itemGroup.CanMerge = true;
                result.Add(itemGroup);
            }

            return result;
        }

        public IEnumerable<ItemGroup> SplitByAccess()
        {
            if (!this.CanSplitByAccess)
            {
                throw new InvalidOperationException("Cannot split by access this item group.");
            }

            // With the default access sequence this returns five groups, Public through Private.
            // Each stays splittable by static or constancy if this group was.
            var accessItems = ItemGroup.AccessSequence.Items;

            var result = new List<ItemGroup> ();
            foreach (var access in accessItems)
            {
                var itemGroup = this.Copy();
                itemGroup.Access = access;
                itemGroup.Name = this.Name;
                itemGroup.CanSplitByAccess = false;
                itemGroup.CanMerge = true;
                result.Add(itemGroup);
            }

            return result;
        }

        #endregion

        #region Cloning

        public object Clone()
        {
            return this.Copy();
        }

        #endregion

        #region Overriden methods

        public override string ToString()
        {
            // Qualifiers are prepended in reverse order so the text reads Access Static Constancy
            // Name, and empty parts are skipped. For example, Access Private, Constancy Read-Only
            // and Name X give "Private Read-Only X".
            var result = this.Name;

            if (!string.IsNullOrEmpty(this.Constancy))
            {
                result = this.Constancy + " " + result;
            }

            if (!string.IsNullOrEmpty(this.Static))
            {
                result = this.Static + " " + result;
            }

            if (!string.IsNullOrEmpty(this.Access))
            {
                result = this.Access + " " + result;
            }

            return result;
        }

        #endregion

        #region IComparable<ItemGroup> Members

        /// <summary>
        /// Only Id is compared, so sorting groups follows Id order whatever their names or
        /// qualifiers.
        /// </summary>
        public int CompareTo(ItemGroup other)
        {
            return this.Id.CompareTo(other.Id);
        }

        #endregion

        #region Static methods

        public static ItemGroup FromString(string itemGroupString)
        {
            // RemoveEmptyEntries drops repeated spaces. The string needs at least one non-space
            // token, because the last token is always read as the name.
            string[] splits = itemGroupString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            var accessSequence = Telerik.JustCode.CodeStyleSettings.General.AccessSequence.Default;
            var staticSequence = Telerik.JustCode.CodeStyleSettings.General.StaticSequence.Default;
            var constancySequence = Telerik.JustCode.CodeStyleSettings.General.ConstancySequence.Default;

            // The last token builds the base group through ItemGroupFactory. Each earlier token is
            // then checked against access, static and constancy in that order, and a token found
            // in none of them is ignored. For example, "Private X" builds the group from X and
            // sets Access to Private.
            var itemGroup = ItemGroupFactory.FromString(splits[splits.Length - 1]);

            for (int i = 0; i < splits.Length - 1; i++)
            {
                if (accessSequence.Contains(splits[i]))
                {
                    itemGroup.Access = splits[i];
                }
                else if (staticSequence.Contains(splits[i]))
                {
                    itemGroup.Static = splits[i];
                }
                else if (constancySequence.Contains(splits[i]))
                {
                    itemGroup.Constancy = splits[i];
                }
            }

            return itemGroup;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies every field except Id, so each split piece has Id 0 until it is assigned.
        /// </summary>
        private ItemGroup Copy()
        {
            var itemGroup = new ItemGroup
            {
                Name = this.Name,
                Access = this.Access,
                Static = this.Static,
                Constancy = this.Constancy,
                CanSplitByAccess = this.CanSplitByAccess,
                CanSplitByConstancy = this.CanSplitByConstancy,
                CanSplitByStatic = this.CanSplitByStatic,
                CanMerge = this.CanMerge
            };

            return itemGroup;
        }


        #endregion
    }
}

using System.Collections.Generic;
using Telerik.JustCode.Settings.Core;

namespace Telerik.JustCode.Settings.Collections
{
    /// <summary>
    /// A dictionary that is diffed and merged entry by entry.
    /// </summary>
    public class CustomDiffMergeDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ICustomDiffMergeStrategy
    {
        /// <summary>
        /// The entries of this (modified) dictionary that are new or changed against <paramref name="original"/>,
        /// each holding its diff; null when there are none.
        /// </summary>
        public object DiffWith(object original)
        {
            var originalDictionary = original as CustomDiffMergeDictionary<TKey, TValue>;
            var result = new CustomDiffMergeDictionary<TKey, TValue>();

            foreach (var entry in this)
            {
                TValue originalValue;
                object diff = originalDictionary != null && originalDictionary.TryGetValue(entry.Key, out originalValue)
                    ? SettingsDifferMerger.Diff(originalValue, entry.Value)
                    : SettingsDifferMerger.DeepClone(entry.Value);

                if (diff != null)
                {
                    result.Add(entry.Key, (TValue)diff);
                }
            }

            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// A new dictionary: the entries of this one, with the entries of <paramref name="other"/> merged into them
        /// and the entries only <paramref name="other"/> has added.
        /// </summary>
        public object MergeWith(object other)
        {
            var otherDictionary = other as CustomDiffMergeDictionary<TKey, TValue>;
            var result = new CustomDiffMergeDictionary<TKey, TValue>();

            foreach (var entry in this)
            {
                TValue otherValue;
                object merged = otherDictionary != null && otherDictionary.TryGetValue(entry.Key, out otherValue)
                    ? SettingsDifferMerger.Merge(entry.Value, otherValue)
                    : SettingsDifferMerger.DeepClone(entry.Value);

                result.Add(entry.Key, (TValue)merged);
            }

            if (otherDictionary != null)
            {
                foreach (var entry in otherDictionary)
                {
                    if (!this.ContainsKey(entry.Key))
                    {
                        result.Add(entry.Key, SettingsDifferMerger.DeepClone(entry.Value));
                    }
                }
            }

            return result;
        }
    }
}

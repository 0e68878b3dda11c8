/*
 * Compares two user settings instances and yields UI descriptions of the options that differ, so
 * changed settings can be shown on their option pages. The public entry takes each setting object
 * of the original, pairs it with the same-typed object of the modified instance, and recurses by
 * reflection through members marked with DataMemberAttribute. SettingsDifferMerger.Diff decides
 * whether a value changed. A changed option yields an OptionUIInfo only when its member carries an
 * OptionUIMetadataAttribute with a page key. Options holding sub-option collections also yield the
 * differences of their sub-options.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Core;
using Telerik.JustCode.Settings.UI;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Settings.Implementation
{
    /// <summary>
    /// Class used for finding all modified settings against another settings instance.
    /// </summary>
    public class ModifiedSettingsFinder
    {
        /// <summary>
        /// Gets all modified settings against another settings instance.
        /// </summary>
        /// <param name="original">The original settings.</param>
        /// <param name="modified">The modified settings.</param>
        /// <returns>Modified settings UI info.</returns>
        public static IEnumerable<OptionUIInfo> GetModifiedSettingsUIInfo(UserSettings original, UserSettings modified)
        {
            // The explicit interface cast reaches the setting-object list; setting objects present
            // only in the modified instance are never visited.
            var originalSettings = ((IUserSettingsCollectionProvider)original).UserSettingsObjects;

            foreach (var userSetting in originalSettings)
            {
                IUserSettingsObject modifiedSetting;
                // Setting objects missing from the modified instance are skipped rather than
                // reported.
                if (modified.TryGetSettingObject(userSetting.GetType(), out modifiedSetting))
                {
                    // A null member marks the top level, so the setting object itself is walked by
                    // its data members instead of being treated as a single option.
                    var modifiedSettings = GetModifiedSettings(userSetting, modifiedSetting, null);
                    if (modifiedSettings != null)
                    {
                        foreach (var setting in modifiedSettings)
                        {
                            yield return setting;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Recursive step. When called for a member whose original value is an option, the option
        /// is compared as a whole. Otherwise each data member is compared, and non-option
        /// differences are descended into.
        /// </summary>
        private static IEnumerable<OptionUIInfo> GetModifiedSettings(object original, object modified, MemberInfo memberInfo)
        {
            if (memberInfo != null && original is ISettingsOption)
            {
                var diff = SettingsDifferMerger.Diff(original, modified);
                // A null diff is treated as no change, so an unchanged option yields nothing, not
                // even sub-option changes.
                if (diff != null)
                {
                    string pageKey = GetUIPageKey(memberInfo);
                    // An option without a page key is not reported itself, but its sub-options are
                    // still checked.
                    if (!string.IsNullOrEmpty(pageKey))
                    {
                        yield return new OptionUIInfo((ISettingsOption)modified, (ISettingsOption)original, pageKey);
                    }

                    foreach (var subModifiedSettings in GetModifiedSubOptions(original, modified))
                    {
                        yield return subModifiedSettings;
                    }
                }
            }
            else
            {
                var originalMembers = GetDataMemberMembers(original);

                foreach (var originalMember in originalMembers.Keys)
                {
                    var originalValue = originalMembers[originalMember];
                    // The original's MemberInfo is read from the modified object, so both objects
                    // are expected to share the original's type.
                    var modifiedValue = GetValue(originalMember, modified);

                    var diffValue = SettingsDifferMerger.Diff(originalValue, modifiedValue);
                    if (diffValue != null)
                    {
                        // The type of the diff result picks the path: an option is reported
                        // directly, and any other value is broken down by its own data members.
                        if (diffValue is ISettingsOption)
                        {
                            string pageKey = GetUIPageKey(originalMember);
                            if (!string.IsNullOrEmpty(pageKey))
                            {
                                yield return new OptionUIInfo((ISettingsOption)modifiedValue, (ISettingsOption)originalValue, pageKey);
                            }

                            foreach (var modifiedSetting in GetModifiedSubOptions(originalValue, modifiedValue))
                            {
                                yield return modifiedSetting;
                            }
                        }
                        else
                        {
                            var diffValueMembers = GetDataMemberMembers(diffValue);
                            foreach (var diffValueMember in diffValueMembers.Keys)
                            {
                                // A non-null member in the diff object is taken to mark a changed
                                // member. For example, if only one nested member differs, only
                                // that member's original and modified values are recursed into.
                                // The member is passed along so its page key can be read.
                                if (GetValue(diffValueMember, diffValue) != null)
                                {
                                    foreach (var modifiedSettingInfo in GetModifiedSettings(GetValue(diffValueMember, originalValue), GetValue(diffValueMember, modifiedValue), diffValueMember))
                                    {
                                        yield return modifiedSettingInfo;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only original values implementing ISubOptionsCollection produce results. The collection
        /// computes its own differences; the modified value is passed as null when it is not such a
        /// collection.
        /// </summary>
        private static IEnumerable<OptionUIInfo> GetModifiedSubOptions(object original, object modified)
        {
            if (original is ISubOptionsCollection)
            {
                foreach (var subOption in (original as ISubOptionsCollection).DiffWith(modified as ISubOptionsCollection))
                {
                    yield return subOption;
                }
            }
        }

        /// <summary>
        /// Collects the public instance fields and properties that declare DataMemberAttribute
        /// directly, with inherited attribute lookup off. It reads each one's value from the given
        /// object, keyed by member.
        /// </summary>
        private static Dictionary<MemberInfo, object> GetDataMemberMembers(object original)
        {
            var memberInfos = original.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property,
                                                              BindingFlags.Public | BindingFlags.Instance,
                                                              (m, o) => m.GetCustomAttributes(((Type)o), false).Length > 0,
                                                              typeof(DataMemberAttribute));
            var result = new Dictionary<MemberInfo, object>();
            foreach (var member in memberInfos)
            {
                result.Add(member, GetValue(member, original));
            }

            return result;
        }

        /// <summary>
        /// Reads a field or property value by reflection, calling property getters without index
        /// arguments; any other member kind gives null.
        /// </summary>
        private static object GetValue(MemberInfo memberInfo, object instance)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    {
                        var fieldInfo = ((FieldInfo)memberInfo);
                        return fieldInfo.GetValue(instance);
                    }
                case MemberTypes.Property:
                    {
                        var propertyInfo = ((PropertyInfo)memberInfo);
                        return propertyInfo.GetValue(instance, null);
                    }
            }

            return null;
        }

        /// <summary>
        /// Returns the page key of the first OptionUIMetadataAttribute declared directly on the
        /// member, or null when there is none.
        /// </summary>
        private static string GetUIPageKey(MemberInfo memberInfo)
        {
            var uiMetadataAttribute = memberInfo.GetCustomAttributes(typeof(OptionUIMetadataAttribute), false);
            if (uiMetadataAttribute.Length > 0)
            {
                var typedMetaData = ((OptionUIMetadataAttribute)uiMetadataAttribute[0]);
                return typedMetaData.PageKey;
            }

            return null;
        }
    }
}

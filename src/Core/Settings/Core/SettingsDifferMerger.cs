/*
 * Diff and Merge recurse through the members of settings objects, and each value they return comes
 * from DeepCloneObject or from a strategy of its own, so the results are copies wherever cloning
 * reaches. DeepCloneObject picks a strategy in a fixed order: IDeepCloneable, immutable types,
 * arrays, IXmlSerializable through a DataContractSerializer round trip, dictionaries, other
 * collections that have an Add method, and finally member by member. The member lists come from
 * reflection once per type and are cached under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Telerik.JustCode.Settings.Core
{
    /// <summary>
    /// Deep clone, diff and merge of settings objects.
    /// <para>Settings objects (<see cref="IUserSettingsObject"/>, <see cref="IApplicationStateObject"/>) and objects
    /// marked <see cref="IStandardDiffMergeStrategy"/> are handled member by member, over their data members
    /// (public fields and properties when the type is no data contract); a
    /// <see cref="ICustomDiffMergeStrategy"/> does its own diff and merge; anything else (options, lists, values)
    /// is compared as a whole with Equals.</para>
    /// <para>A diff is an object of the same type that holds the changed members and null in the unchanged ones,
    /// or null when nothing changed. Merging a diff (or a settings object read from a file, whose missing members
    /// are null) into a base object gives a copy of the base object with the non-null members replaced.</para>
    /// </summary>
    public static class SettingsDifferMerger
    {
        /// <summary>
        /// Cache behind GetMembers, shared by all callers and touched only under its own lock.
        /// </summary>
        private static readonly Dictionary<Type, List<MemberInfo>> membersByType = new Dictionary<Type, List<MemberInfo>>();

        /// <summary>
        /// Creates an instance through the parameterless constructor, public or not, or without any constructor
        /// when the type has none.
        /// </summary>
        public static object NewInstance(Type type)
        {
            // A value type always has a default value, even without a declared parameterless
            // constructor.
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (constructor != null)
            {
                return constructor.Invoke(null);
            }

            // No constructor and no field initializers run, so every field starts at its default.
            return FormatterServices.GetUninitializedObject(type);
        }

        public static T DeepClone<T>(this T value)
        {
            // An extension method, so callers write value.DeepClone(); a null reference gives
            // null.
            return (T)DeepCloneObject(value);
        }

        /// <summary>
        /// What <paramref name="modified"/> changes in <paramref name="original"/>; null when they are equal.
        /// </summary>
        public static object Diff(object original, object modified)
        {
            // A null modified value counts as no change, so a diff cannot express setting a
            // reference member to null.
            if (modified == null)
            {
                return null;
            }

            // With nothing to compare against, the whole modified value is the diff.
            if (original == null)
            {
                return DeepCloneObject(modified);
            }

            var custom = modified as ICustomDiffMergeStrategy;
            if (custom != null)
            {
                // The custom strategy decides alone, even when original has another type;
                // CustomDiffMergeDictionary then treats every entry as new.
                return custom.DiffWith(original);
            }

            var type = modified.GetType();
            // Memberwise only when both sides have exactly the same type; a subclass compared with
            // its base falls through to the whole-value Equals.
            if (original.GetType() == type && IsMemberwise(type))
            {
                var result = NewInstance(type);
                bool changed = false;

                foreach (var member in GetMembers(type))
                {
                    var originalValue = GetValue(member, original);
                    var modifiedValue = GetValue(member, modified);

                    // Non-nullable value members cannot hold null, so the modified value is always
                    // stored and only marks the change: an int changed from 3 to 5 stores 5 and
                    // sets changed, while 3 and 3 still stores 3 and leaves changed false.
                    if (IsPlainValueType(GetMemberType(member)))
                    {
                        SetValue(member, result, modifiedValue);
                        changed |= !object.Equals(originalValue, modifiedValue);
                    }
                    else
                    {
                        // Reference members recurse, and a null result marks the member unchanged.
                        var memberDiff = Diff(originalValue, modifiedValue);
                        SetValue(member, result, memberDiff);
                        changed |= memberDiff != null;
                    }
                }

                // A result with no changed member is dropped, so the caller gets null and not an
                // object of defaults.
                return changed ? result : null;
            }

            // Options, lists and other values: Equals decides, and any change yields a full copy.
            return object.Equals(original, modified) ? null : DeepCloneObject(modified);
        }

        /// <summary>
        /// A new object: <paramref name="baseValue"/> with the changes in <paramref name="changes"/> applied.
        /// </summary>
        public static object Merge(object baseValue, object changes)
        {
            if (changes == null)
            {
                // Even with no changes the result is a copy, so callers can modify it without
                // touching baseValue.
                return DeepCloneObject(baseValue);
            }

            if (baseValue == null)
            {
                // With no base to merge into, the changes become the value.
                return DeepCloneObject(changes);
            }

            // Merge asks the base value's strategy, where Diff asks the modified value's.
            var custom = baseValue as ICustomDiffMergeStrategy;
            if (custom != null)
            {
                return custom.MergeWith(changes);
            }

            var type = baseValue.GetType();
            if (changes.GetType() == type && IsMemberwise(type))
            {
                // Starts from a full copy of the base, then overwrites it member by member.
                var result = DeepCloneObject(baseValue);

                foreach (var member in GetMembers(type))
                {
                    var changedValue = GetValue(member, changes);

                    if (IsPlainValueType(GetMemberType(member)))
                    {
                        // Value members are always taken from changes; since Diff also stores them
                        // when unchanged, a diff's value members replace the base's.
                        SetValue(member, result, changedValue);
                    }
                    else if (changedValue != null)
                    {
                        // A null in changes keeps the base's copy; otherwise merging recurses, so
                        // a nested object with one changed option keeps its other options from the
                        // base.
                        SetValue(member, result, Merge(GetValue(member, baseValue), changedValue));
                    }
                }

                return result;
            }

            // Not memberwise: changes replace the base value as a whole.
            return DeepCloneObject(changes);
        }

        private static object DeepCloneObject(object value)
        {
            if (value == null)
            {
                return null;
            }

            var cloneable = value as IDeepCloneable;
            if (cloneable != null)
            {
                // Types that copy themselves come first and skip every rule below.
                return cloneable.DeepClone();
            }

            var type = value.GetType();
            if (IsImmutable(type))
            {
                // Immutable values are shared rather than copied.
                return value;
            }

            var array = value as Array;
            if (array != null)
            {
                // Array.Clone is shallow; one-dimensional arrays then have each element cloned,
                // walking GetLowerBound to GetUpperBound so arrays that are not zero-based work,
                // while multi-dimensional arrays keep their elements shared.
                var arrayCopy = (Array)array.Clone();
                if (array.Rank == 1)
                {
                    for (int i = arrayCopy.GetLowerBound(0); i <= arrayCopy.GetUpperBound(0); i++)
                    {
                        arrayCopy.SetValue(DeepCloneObject(array.GetValue(i)), i);
                    }
                }

                return arrayCopy;
            }

            if (value is IXmlSerializable)
            {
                // This comes before the dictionary and collection checks, so StringProjectionList
                // and StringSet are copied through their own WriteXml and ReadXml.
                return CloneThroughSerialization(value);
            }

            var dictionary = value as IDictionary;
            // Dictionaries are rebuilt only when a parameterless constructor exists, with each key
            // and each value cloned.
            if (dictionary != null && HasParameterlessConstructor(type))
            {
                var dictionaryCopy = (IDictionary)NewInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    dictionaryCopy.Add(DeepCloneObject(entry.Key), DeepCloneObject(entry.Value));
                }

                return dictionaryCopy;
            }

            // Any other enumerable with a public one-argument Add and a parameterless constructor,
            // such as List<T> or HashSet<T>, is rebuilt item by item.
            var addMethod = value is IEnumerable ? GetAddMethod(type) : null;
            if (addMethod != null)
            {
                var collectionCopy = NewInstance(type);
                foreach (var item in (IEnumerable)value)
                {
                    addMethod.Invoke(collectionCopy, new[] { DeepCloneObject(item) });
                }

                return collectionCopy;
            }

            // Fallback: a new instance with each found member set to a clone; any other member
            // keeps what the constructor or GetUninitializedObject left.
            var copy = NewInstance(type);
            foreach (var member in GetMembers(type))
            {
                SetValue(member, copy, DeepCloneObject(GetValue(member, value)));
            }

            return copy;
        }

        private static object CloneThroughSerialization(object value)
        {
            var serializer = new DataContractSerializer(value.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds the stream so the reader starts at what was just written.
                stream.Position = 0;
                using (var reader = XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max))
                {
                    return serializer.ReadObject(reader);
                }
            }
        }

        private static bool IsMemberwise(Type type)
        {
            // IXmlSerializable takes precedence over the marker interfaces, so such types are
            // compared and merged as a whole.
            return !typeof(IXmlSerializable).IsAssignableFrom(type)
                && (typeof(IStandardDiffMergeStrategy).IsAssignableFrom(type)
                    || typeof(IUserSettingsObject).IsAssignableFrom(type)
                    || typeof(IApplicationStateObject).IsAssignableFrom(type));
        }

        private static bool IsImmutable(Type type)
        {
            return type.IsValueType
                || type == typeof(string)
                || type == typeof(Version)
                || typeof(Type).IsAssignableFrom(type)
                || typeof(Delegate).IsAssignableFrom(type)
                || typeof(XmlNode).IsAssignableFrom(type);
        }

        private static bool IsPlainValueType(Type type)
        {
            // Nullable<T> is a value type but can hold null, so it is treated like a reference
            // member.
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null;
        }

        private static bool HasParameterlessConstructor(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static MethodInfo GetAddMethod(Type type)
        {
            if (!HasParameterlessConstructor(type))
            {
                return null;
            }

            // Takes the first public one-parameter method named Add in reflection order.
            return type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);
        }

        /// <summary>
        /// The writable data members of the type and its base types; for a type that is no data contract, its
        /// public fields and read-write properties.
        /// </summary>
        private static List<MemberInfo> GetMembers(Type type)
        {
            // The lock covers both the lookup and the fill, so concurrent callers never read the
            // dictionary while another is adding to it.
            lock (membersByType)
            {
                List<MemberInfo> members;
                if (!membersByType.TryGetValue(type, out members))
                {
                    members = FindMembers(type);
                    membersByType[type] = members;
                }

                return members;
            }
        }

        private static List<MemberInfo> FindMembers(Type type)
        {
            var members = new List<MemberInfo>();
            bool isDataContract = false;
            for (var t = type; t != null; t = t.BaseType)
            {
                // The type counts as a data contract when it or any base type carries
                // [DataContract]; then members at every level need [DataMember].
                isDataContract |= t.IsDefined(typeof(DataContractAttribute), false);
            }

            // Stops before object; DeclaredOnly lists each member once, at the level that declares
            // it, and non-public members are included only for data contracts.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (isDataContract ? BindingFlags.NonPublic : 0);

                foreach (var field in t.GetFields(flags))
                {
                    // Readonly fields are skipped because cloning and merging must assign every
                    // member they use.
                    if (field.IsInitOnly || !IsSerializedMember(field, isDataContract))
                    {
                        continue;
                    }

                    members.Add(field);
                }

                foreach (var property in t.GetProperties(flags))
                {
                    // Indexers and properties lacking either accessor are skipped; for data
                    // contracts the accessors may be non-public.
                    if (property.GetIndexParameters().Length > 0 || property.GetGetMethod(true) == null || property.GetSetMethod(true) == null)
                    {
                        continue;
                    }

                    // Without a data contract, both accessors must be public.
                    if (!isDataContract && (property.GetGetMethod() == null || property.GetSetMethod() == null))
                    {
                        continue;
                    }

                    if (IsSerializedMember(property, isDataContract))
                    {
                        members.Add(property);
                    }
                }
            }

            return members;
        }

        private static bool IsSerializedMember(MemberInfo member, bool isDataContract)
        {
            // Data contracts opt in with [DataMember]; other types opt out with [IgnoreDataMember]
            // or [NonSerialized].
            return isDataContract
                ? member.IsDefined(typeof(DataMemberAttribute), false)
                : !member.IsDefined(typeof(IgnoreDataMemberAttribute), false) && !member.IsDefined(typeof(NonSerializedAttribute), false);
        }

        private static Type GetMemberType(MemberInfo member)
        {
            var field = member as FieldInfo;
            // Only fields and properties reach here, since FindMembers adds nothing else.
            return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, object instance)
        {
            var field = member as FieldInfo;
            return field != null ? field.GetValue(instance) : ((PropertyInfo)member).GetValue(instance, null);
        }

        private static void SetValue(MemberInfo member, object instance, object value)
        {
            var field = member as FieldInfo;
            if (field != null)
            {
                field.SetValue(instance, value);
            }
            else
            {
                ((PropertyInfo)member).SetValue(instance, value, null);
            }
        }
    }
}

/*
 * Gives code-style settings classes reflection-based access to their options. Options are found by
 * walking public instance fields and properties. A member that carries UI metadata becomes an
 * option, and a DataMember without it is searched recursively, so each option's key is the dotted
 * member path from the settings object. The same path is later resolved back to a container object
 * and a member, either to get or set the value or to reset learnable options to their learned
 * value. Preview text comes from a resource manager that each subclass supplies.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    [DataContract(Namespace = "")]
    public abstract class CodeStyleSettingsBase
    {
        public CodeStyleSettingsBase()
        {
            GetAllCodeStyleOptions();
        }

        /// <summary>
        /// The result is lazy: reflection and preview lookup, and any exception they throw, happen
        /// only as the sequence is enumerated, starting from the runtime type of this instance.
        /// </summary>
        public IEnumerable<CodeStyleOptionUIMetadata> GetAllCodeStyleOptions()
        {
            return this.GetAllCodeStyleOptions(this.GetType(), "");
        }

        /// <summary>
        /// The value must be assignable to the resolved member's type; if the key's last segment
        /// matches no field or property, nothing is written.
        /// </summary>
        public void SetFormatterOption(CodeStyleOptionKey key, object value)
        {
            object o;
            FieldInfo field;
            PropertyInfo property;
            this.GetObjectAndFieldOrProperty(key, out o, out field, out property);
            if(field != null)
                field.SetValue(o, value);
            if(property != null)
                property.SetValue(o, value, null);
        }

        /// <summary>
        /// Returns null when the key resolves to no member, which is also what a null-valued option
        /// returns.
        /// </summary>
        public object GetCodeStyleOption(CodeStyleOptionKey key)
        {
            object o;
            FieldInfo field;
            PropertyInfo property;
            this.GetObjectAndFieldOrProperty(key, out o, out field, out property);
            if(field != null)
                return field.GetValue(o);
            if(property != null)
                return property.GetValue(o, null);
            return null;
        }

        /// <summary>
        /// Only options whose declared member type derives from a closed
        /// LearnableCodeStyleOption&lt;&gt; are touched; SetToLearnedValue is looked up on that
        /// type and invoked on the member's current value.
        /// </summary>
        public void SetAllLearnedValues()
        {
            foreach (var option in GetAllCodeStyleOptions())
            {
                if (IsLearnableCodeStyleOption(option.Type))
                {
                    FieldInfo field;
                    PropertyInfo property;
                    object currObject;
                    GetObjectAndFieldOrProperty(option.Key, out currObject, out field, out property);
                    if (field != null)
                    {
                        option.Type.GetMethod("SetToLearnedValue").Invoke(field.GetValue(currObject), new object[] {});
                    } 
                    else
                        if (property != null)
                        {
                            option.Type.GetMethod("SetToLearnedValue").Invoke(property.GetValue(currObject, null), new object[] { });
                        }
                }
            }
        }

        /// <summary>
        /// Walks the base-type chain, so a type deriving from LearnableCodeStyleOption&lt;int&gt;
        /// at any depth counts. A type unrelated to it reaches null and returns false.
        /// </summary>
        private bool IsLearnableCodeStyleOption(Type type)
        {
            while (type != null)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof (LearnableCodeStyleOption<>))
                {
                    return true;
                }
                type = type.BaseType;
            }
            return false;
        }

        /// <summary>
        /// For the key BlankLines.BlankLinesAfterRule on Less settings, the first step finds the
        /// BlankLines field on this and moves into its value. The second step finds the
        /// BlankLinesAfterRule property there, so o is the blank-line settings object and property
        /// is set. A field wins over a property of the same name. Each intermediate value must be
        /// non-null because its GetType is called, and an unmatched segment leaves the current
        /// object unchanged for the next segment.
        /// </summary>
        private void GetObjectAndFieldOrProperty(CodeStyleOptionKey key, out object o, out FieldInfo field, out PropertyInfo property)
        {
            var parts = key.Key.Split('.');
            o = null;
            var currObject = (object)this;
            field = null;
            property = null;
            foreach (var part in parts)
            {
                o = currObject;
                // Property is cleared on each step so the outputs describe only the last segment.
                property = null;
                field = o.GetType().GetField(part);
                if(field != null)
                    currObject = field.GetValue(currObject);
                else
                {
                    property = o.GetType().GetProperty(part);
                    if (property != null)
                        currObject = property.GetValue(currObject, null);
                }
            }
        }

        /// <summary>
        /// Previews are fetched only when the attribute disallows empty previews, using the bare
        /// member name plus SelectedPreview or DeselectedPreview. Members with the same name in
        /// different groups therefore share preview text, and a missing entry throws. Otherwise
        /// both previews stay empty strings.
        /// </summary>
        private CodeStyleOptionUIMetadata GetCodeStyleOptionUIMetadata(CodeStyleOptionUIMetadataAttribute metadataAttribute, Type memberType, string memberName, string prefix)
        {
            var key = prefix + memberName;
            var selectedExample = string.Empty;
            var deselectedExample = string.Empty;
            if (!metadataAttribute.AllowEmptyPreview)
            {
                selectedExample= PreviewResourceManager.GetString(memberName + "SelectedPreview");
                if (selectedExample == null)
                    throw new Exception(string.Format("No preview found for {0} selected", key));
                deselectedExample = PreviewResourceManager.GetString(memberName + "DeselectedPreview");
                if (deselectedExample == null)
                    throw new Exception(string.Format("No preview found for {0} deselected", key));
            }

            // Numeric attributes produce numeric metadata that also carries the min, max and step.
            if (metadataAttribute is NumericCodeStyleOptionUIMetadataAttribute)
            {
                var numMetadataAttribute = (NumericCodeStyleOptionUIMetadataAttribute) metadataAttribute;
                return new NumericCodeStyleOptionUIMetadata(new CodeStyleOptionKey(key), numMetadataAttribute.Name, numMetadataAttribute.GroupName, numMetadataAttribute.SubGroupName, selectedExample, deselectedExample, memberType)
                           {
                               UserData = metadataAttribute.UserData,
                               PageKey = metadataAttribute.PageKey,
                               MinValue = numMetadataAttribute.MinValue,
                               MaxValue = numMetadataAttribute.MaxValue,
                               ChangeStep = numMetadataAttribute.ChangeStep,
                           };
            }
            return new CodeStyleOptionUIMetadata(new CodeStyleOptionKey(key), metadataAttribute.Name, metadataAttribute.GroupName, metadataAttribute.SubGroupName, selectedExample, deselectedExample, memberType)
                       {
                           UserData = metadataAttribute.UserData,
                           PageKey = metadataAttribute.PageKey
                       };
        }

        /// <summary>
        /// Each concrete settings class supplies the resources that hold its preview text.
        /// </summary>
        protected abstract ResourceManager PreviewResourceManager { get; }

        /// <summary>
        /// Fields are visited before properties. Recursion follows the member's declared type, not
        /// the runtime type of its value, and a DataMember without UI metadata adds its name and a
        /// dot to the prefix.
        /// </summary>
        private IEnumerable<CodeStyleOptionUIMetadata> GetAllCodeStyleOptions(Type type, string prefix)
        {
            var fieldBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField;
            foreach (var field in type.GetFields(fieldBindingFlags))
            {
                var attribute = this.GetFormatterOptionAttribute(field);
                if (attribute != null)
                {
                    yield return this.GetCodeStyleOptionUIMetadata(attribute, field.FieldType, field.Name, prefix);
                }
                else if (field.GetCustomAttributes(typeof (DataMemberAttribute), false).Length > 0)
                {
                    foreach (var metadata in this.GetAllCodeStyleOptions(field.FieldType, prefix + field.Name + "."))
                        yield return metadata;
                }
            }

            var propertyBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
            foreach (var property in type.GetProperties(propertyBindingFlags))
            {
                var attribute = this.GetFormatterOptionAttribute(property);
                if (attribute != null)
                {
                    yield return this.GetCodeStyleOptionUIMetadata(attribute, property.PropertyType, property.Name, prefix);
                }
                else if (property.GetCustomAttributes(typeof(DataMemberAttribute), false).Length > 0)
                {
                    foreach (var metadata in this.GetAllCodeStyleOptions(property.PropertyType, prefix + property.Name + "."))
                        yield return metadata;
                }
            }
        }

        /// <summary>
        /// Inherited attributes are ignored, and a member with more than one UI metadata attribute,
        /// including a derived numeric one, throws rather than picking one.
        /// </summary>
        private CodeStyleOptionUIMetadataAttribute GetFormatterOptionAttribute(FieldInfo field)
        {
            var attributes = field.GetCustomAttributes(typeof(CodeStyleOptionUIMetadataAttribute), false);
            if (attributes.Length < 1)
                return null;
            if (attributes.Length > 1)
            {
                throw new Exception(string.Format("Field with multiple FormatterOptionAttributes: {0}.{1}", field.DeclaringType.Name, field.Name));
            }
            var attribute = (CodeStyleOptionUIMetadataAttribute)attributes[0];
            return attribute;
        }



        /// <summary>
        /// Applies the same rule as the field overload, to properties.
        /// </summary>
        private CodeStyleOptionUIMetadataAttribute GetFormatterOptionAttribute(PropertyInfo property)
        {
            var attributes = property.GetCustomAttributes(typeof(CodeStyleOptionUIMetadataAttribute), false);
            if (attributes.Length < 1)
                return null;
            if (attributes.Length > 1)
            {
                throw new Exception(string.Format("Property with multiple FormatterOptionAttributes: {0}.{1}", property.DeclaringType.Name, property.Name));
            }
            var attribute = (CodeStyleOptionUIMetadataAttribute)attributes[0];
            return attribute;
        }

    }
}

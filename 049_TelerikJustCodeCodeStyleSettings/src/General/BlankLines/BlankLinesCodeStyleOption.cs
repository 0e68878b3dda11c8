/*
 * Wraps one value of type T as a settings option that has a modified flag and implicit conversions
 * in both directions. XML reading and writing are handed to T's own IXmlSerializable methods.
 * Equality and hashing depend only on the wrapped value, so IsModified never affects them.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General.BlankLines
{
    [XmlRoot(Namespace = "")]
    public class BlankLinesCodeStyleOption<T> : ISettingsOption<T>, IXmlSerializable
        where T : IEquatable<T>, IXmlSerializable, new()
    {
        public BlankLinesCodeStyleOption(T value)
        {
            Value = value;
        }

        /// <summary>
        /// default(T) is null for a reference type T, so Value stays null until it is set or
        /// ReadXml fills it.
        /// </summary>
        public BlankLinesCodeStyleOption()
            : this(default(T))
        {
        }

        #region ISettingsOption<T> Members

        public T Value { get; set; }

        public bool IsModified { get; set; }

        #endregion

        #region Implicit conversions

        /// <summary>
        /// Throws NullReferenceException if the wrapper is null, because Value is read without a
        /// check.
        /// </summary>
        public static implicit operator T(BlankLinesCodeStyleOption<T> value)
        {
            return value.Value;
        }

        /// <summary>
        /// Each conversion builds a new wrapper whose IsModified is false.
        /// </summary>
        public static implicit operator BlankLinesCodeStyleOption<T>(T value)
        {
            return new BlankLinesCodeStyleOption<T>(value);
        }

        #endregion

        #region IXmlSerializable Members

        public void ReadXml(XmlReader reader)
        {
            // A fresh T is created before reading, so no state from the previous Value carries
            // over. ReadSubtree limits T's reader to the current element and its children.
            var readValue = Activator.CreateInstance<T>();
            Value = readValue;
            Value.ReadXml(reader.ReadSubtree());
        }

        public void WriteXml(XmlWriter writer)
        {
            Value.WriteXml(writer);
        }

        #endregion

        #region Equality

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            return Value.GetHashCode();
        }

        public bool Equals(ISettingsOption<T> other)
        {
            if (other == null)
            {
                return false;
            }

            // If exactly one side is null, the result is false. If both are null, the code falls
            // through and returns true.
            if (ReferenceEquals(Value, null) != ReferenceEquals(other.Value, null))
            {
                return false;
            }

            if (Value != null && other.Value != null)
            {
                return Value.Equals(other.Value);
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            // Only another BlankLinesCodeStyleOption<T> can compare equal here. Other
            // ISettingsOption<T> implementations are accepted only by the typed overload.
            var value = obj as BlankLinesCodeStyleOption<T>;

            if (value == null)
            {
                return false;
            }

            return Equals(value);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        #endregion
    }
}

/*
 * Stores a list of naming policies as a settings option and reads and writes it as XML. The XML is
 * one PrimaryPolicy element followed by any number of SecondaryPolicy elements, each holding
 * Prefix, RuleIdentifier and Suffix children, with IsEnabled on the primary only. ReadXml also
 * accepts an older layout in which the whole value is a text node of newline-separated fields,
 * five per policy. Equality compares the lists item by item in order, and the implicit conversions
 * let the option stand in for its list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    public sealed class NamingRuleCodeStyleOption : ISettingsOption<List<NamingPolicy>>, IXmlSerializable
    {
        #region ISettingsOption<List<NamingPolicy>> Members

        public List<NamingPolicy> Value { get; set; }

        public bool IsModified { get; set; }

        public static implicit operator List<NamingPolicy>(NamingRuleCodeStyleOption value)
        {
            return value.Value;
        }

        public static implicit operator NamingRuleCodeStyleOption(List<NamingPolicy> value)
        {
            return new NamingRuleCodeStyleOption { Value = value };
        }

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            // Hashing by count alone agrees with Equals, since lists that compare equal always
            // have the same length.
            return Value.Count;
        }

        public bool Equals(ISettingsOption<List<NamingPolicy>> other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two null values count as equal, and one null with one non-null as unequal. Otherwise
            // SequenceEqual compares the items in order.
            return this.GetType() == other.GetType() && (this.Value == null ? other.Value == null : other.Value != null && this.Value.SequenceEqual(other.Value));
        }

        public override bool Equals(object obj)
        {
            var other = obj as NamingRuleCodeStyleOption;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Read steps into the element's content. A text node means the old flat format;
            // anything else means the element layout.
            reader.Read();

            if (reader.NodeType == XmlNodeType.Text)
            {
                Value = GetValueFromOldSettingsFile(reader.ReadString());
                return;
            }

            Value = new List<NamingPolicy>();
            Value.Add(ReadPolicyElement(reader, isPrimary: true));
            // Secondary policies follow the primary as siblings, and the loop stops at the first
            // point where no further SecondaryPolicy sibling exists.
            while (reader.ReadToNextSibling("SecondaryPolicy"))
            {
                Value.Add(ReadPolicyElement(reader, false));
            }

        }

        public void WriteXml(XmlWriter writer)
        {
            // First throws InvalidOperationException when no policy is primary, so Value must hold
            // a primary policy before writing.
            var primaryPolicy = this.Value.First(n => n.IsPrimary);
                WritePolicyElement(writer, "PrimaryPolicy", primaryPolicy, isPrimary: true);

            foreach (var policy in this.Value.Where(n => n.IsPrimary == false))
            {
                WritePolicyElement(writer, "SecondaryPolicy", policy, isPrimary: false);
            }
        }

        #endregion
        
        private NamingPolicy ReadPolicyElement(XmlReader reader, bool isPrimary)
        {
            var policy = new NamingPolicy();

            // ReadElementContentAsString reads one element and moves on to the next. Children are
            // therefore consumed strictly in the order WritePolicyElement writes them: Prefix,
            // RuleIdentifier, Suffix, then IsEnabled for the primary.
            reader.ReadToDescendant("Prefix");
            policy.Prefix = reader.ReadElementContentAsString();
            policy.RuleIdentifier = reader.ReadElementContentAsString();
            policy.Suffix = reader.ReadElementContentAsString();

            if (isPrimary)
            {
                bool result;
                // Text that TryParse cannot read leaves result false, and the primary is then
                // disabled.
                bool.TryParse(reader.ReadElementContentAsString(), out result);
                policy.IsEnabled = result;
                policy.IsPrimary = true;
            }
            else
            {
                // Secondary elements carry no IsEnabled, so they always come back enabled.
                // IsPrimary is not set here.
                policy.IsEnabled = true;
            }

            return policy;
        }

        private void WritePolicyElement(XmlWriter writer, string name, NamingPolicy namingPolicy, bool isPrimary)
        {
            writer.WriteStartElement(name);
            writer.WriteElementString("Prefix", namingPolicy.Prefix);
            writer.WriteElementString("RuleIdentifier", namingPolicy.RuleIdentifier);
            writer.WriteElementString("Suffix", namingPolicy.Suffix);
            if (isPrimary)
            {
                writer.WriteElementString("IsEnabled", namingPolicy.IsEnabled.ToString());
            }
            writer.WriteEndElement();
        }

        private List<NamingPolicy> GetValueFromOldSettingsFile(string stringRep)
        {
            string[] items = stringRep.Split(new [] { Environment.NewLine }, StringSplitOptions.None);

            List<NamingPolicy> policies = new List<NamingPolicy>();

            NamingPolicy policy = null;

            // Each group of five lines gives prefix, rule identifier, suffix, IsPrimary and
            // IsEnabled. A policy is added only on the fifth line, so 12 lines give two policies
            // and the last two lines are dropped.
            for (int i = 0; i < items.Length; i++)
            {
                if (i % 5 == 0)
                {
                    policy = new NamingPolicy();
                    policy.Prefix = items[i];
                }
                else if (i % 5 == 1)
                {
                    policy.RuleIdentifier = items[i];
                }
                else if (i % 5 == 2)
                {
                    policy.Suffix = items[i];
                }
                else if (i % 5 == 3)
                {
                    bool isPrimary;
                    bool.TryParse(items[i], out isPrimary);
                    policy.IsPrimary = isPrimary;
                }
                else if (i % 5 == 4)
                {
                    bool isEnabled;
                    bool.TryParse(items[i], out isEnabled);
                    policy.IsEnabled = isEnabled;
                    policies.Add(policy);
                }
            }

            return policies;
        }
    }
}

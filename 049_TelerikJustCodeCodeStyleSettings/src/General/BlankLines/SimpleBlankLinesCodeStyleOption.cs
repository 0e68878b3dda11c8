/*
 * Holds a description and a minimum and maximum count of blank lines after something. Equality
 * compares all three fields. The object reads and writes itself as three XML child elements:
 * Description, MinBlankLinesAfter and MaxBlankLinesAfter. ReadXml walks the nodes inside a
 * wrapping element until it reaches that element's end tag.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeStyleSettings.General.BlankLines
{
    public class SimpleBlankLinesCodeStyleOption : IEquatable<SimpleBlankLinesCodeStyleOption>, IXmlSerializable
    {
        /// <summary>
        /// The default is an empty description with both counts at zero.
        /// </summary>
        public SimpleBlankLinesCodeStyleOption() : this(String.Empty, 0, 0)
        {
        }

        public SimpleBlankLinesCodeStyleOption(string description, int minBlankLinesAfter, int maxBlankLinesAfter)
        {
            Description = description;
            MinBlankLinesAfter = minBlankLinesAfter;
            MaxBlankLinesAfter = maxBlankLinesAfter;
        }

        /// <summary>
        /// Neither overload checks that the minimum is at most the maximum.
        /// </summary>
        public void Update(string description, int minBlankLinesAfter, int maxBlankLinesAfter)
        {
            Description = description;
            MinBlankLinesAfter = minBlankLinesAfter;
            MaxBlankLinesAfter = maxBlankLinesAfter;
        }

        /// <summary>
        /// Leaves Description unchanged.
        /// </summary>
        public void Update(int minBlankLinesAfter, int maxBlankLinesAfter)
        {
            MinBlankLinesAfter = minBlankLinesAfter;
            MaxBlankLinesAfter = maxBlankLinesAfter;
        }

        public string Description { get; set; }
        public int MinBlankLinesAfter { get; set; }
        public int MaxBlankLinesAfter { get; set; }

        #region IEquatable<SimpleBlankLinesCodeStyleOption> Members

        public bool Equals(SimpleBlankLinesCodeStyleOption other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Description is compared with string ==, which is ordinal and treats two nulls as
            // equal.
            return MinBlankLinesAfter == other.MinBlankLinesAfter && MaxBlankLinesAfter == other.MaxBlankLinesAfter && Description == other.Description;
        }

        public override bool Equals(object obj)
        {
            var newObj = obj as SimpleBlankLinesCodeStyleOption;
            if (newObj == null)
                return false;
            return Equals(newObj);
        }

        public override int GetHashCode()
        {
            // Combines the three values by multiplying and adding. For example, with a null
            // description and counts 1 and 2: 17*23+0 = 391, then 391*23+1 = 8994, then 8994*23+2
            // = 206864. In the default unchecked context, larger hashes wrap on overflow.
            int hash = 17;

            hash = hash * 23 + (Description != null ? Description.GetHashCode() : 0);
            hash = hash * 23 + MinBlankLinesAfter.GetHashCode();
            hash = hash * 23 + MaxBlankLinesAfter.GetHashCode();

            return hash;
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // With a fresh subtree reader, such as the one BlankLinesCodeStyleOption passes in,
            // the first Read lands on the wrapping element. That element's name is saved to mark
            // where the loop stops, and the second Read steps to its first child.
            reader.Read();
            string nodeName = reader.Name;
            reader.Read();
            bool finished = false;

            // The loop ends at the wrapper's end tag, at end of input, or when the reader enters
            // its error state.
            while (!finished && !reader.EOF && reader.ReadState != ReadState.Error)
            {
                try
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // ReadElementContentAs* consumes the whole element and moves past it,
                            // so these branches need no extra Read. An unknown element advances
                            // only one node, so its contents are walked node by node.
                            if (reader.Name == "Description")
                            {
                                Description = reader.ReadElementContentAsString();
                            }
                            else if (reader.Name == "MinBlankLinesAfter")
                            {
                                MinBlankLinesAfter = reader.ReadElementContentAsInt();
                            }
                            else if (reader.Name == "MaxBlankLinesAfter")
                            {
                                MaxBlankLinesAfter = reader.ReadElementContentAsInt();
                            }
                            else
                            {
                                reader.Read();
                            }

                            break;
                        case XmlNodeType.EndElement:
                            // A nested end tag with a different name is skipped. The first end tag
                            // that carries the wrapper's name stops reading.
                            if (reader.Name == nodeName)
                            {
                                finished = true;
                            }
                            else
                            {
                                reader.Read();
                            }

                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // An exception, such as non-integer text in a count element, is logged rather
                    // than rethrown, and the loop condition is checked again.
                    Logger.LogException(exception);
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes the same three element names that ReadXml recognises, in the order
            // description, minimum, maximum.
            writer.WriteElementString("Description", Description);

            writer.WriteElementString("MinBlankLinesAfter",
                MinBlankLinesAfter.ToString());

            writer.WriteElementString("MaxBlankLinesAfter",
                MaxBlankLinesAfter.ToString());
        }

        #endregion
    }
}

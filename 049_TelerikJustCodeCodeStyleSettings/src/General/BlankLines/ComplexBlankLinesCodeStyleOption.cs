/*
 * Pairs two simple blank-line options, one for when the next construct is similar and one for when
 * it differs, and gives the pair value equality and a matching hash. It also serializes to XML by
 * hand: WriteXml emits a named child element for each non-null part, and ReadXml recognises the
 * same names and rebuilds each part through that part's own ReadXml. Update pushes one min/max
 * pair into both parts.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telerik.JustCode.CodeStyleSettings.General.BlankLines
{
    public class ComplexBlankLinesCodeStyleOption : IEquatable<ComplexBlankLinesCodeStyleOption>, IXmlSerializable
    {
        public SimpleBlankLinesCodeStyleOption BlankLinesAfterIfNextConstructIsSimilar { get; set; }

        public SimpleBlankLinesCodeStyleOption BlankLinesAfterIfNextConstructIsDifferent { get; set; }

        /// <summary>
        /// The parameterless constructor leaves both parts null; XmlSerializer needs it to create
        /// an instance before calling ReadXml, so any part absent from the XML stays null.
        /// </summary>
        public ComplexBlankLinesCodeStyleOption() : this(null, null)
        {
        }

        public ComplexBlankLinesCodeStyleOption(SimpleBlankLinesCodeStyleOption blankLinesAfterIfNextConstructIsSimilar,
                                                SimpleBlankLinesCodeStyleOption blankLinesAfterIfNextConstructIsDifferent)
        {
            BlankLinesAfterIfNextConstructIsSimilar = blankLinesAfterIfNextConstructIsSimilar;
            BlankLinesAfterIfNextConstructIsDifferent = blankLinesAfterIfNextConstructIsDifferent;
        }

        /// <summary>
        /// Two options are equal when each part is either null on both sides or equal by its own
        /// Equals; a part that is null on one side only makes them unequal.
        /// </summary>
        public bool Equals(ComplexBlankLinesCodeStyleOption other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            if (ReferenceEquals(BlankLinesAfterIfNextConstructIsSimilar, null) != ReferenceEquals(other.BlankLinesAfterIfNextConstructIsSimilar, null))
                return false;
            if (BlankLinesAfterIfNextConstructIsSimilar != null && other.BlankLinesAfterIfNextConstructIsSimilar != null && !BlankLinesAfterIfNextConstructIsSimilar.Equals(other.BlankLinesAfterIfNextConstructIsSimilar))
                return false;

            if (ReferenceEquals(BlankLinesAfterIfNextConstructIsDifferent, null) != ReferenceEquals(other.BlankLinesAfterIfNextConstructIsDifferent, null))
                return false;
            if (BlankLinesAfterIfNextConstructIsDifferent != null && other.BlankLinesAfterIfNextConstructIsDifferent != null && !BlankLinesAfterIfNextConstructIsDifferent.Equals(other.BlankLinesAfterIfNextConstructIsDifferent))
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ComplexBlankLinesCodeStyleOption;
            if (other == null)
                return false;
            else
                return Equals(other);
        }

        /// <summary>
        /// Combines the part hashes as 17*23 plus the first, times 23, plus the second, with a null
        /// part contributing 0; with both parts null this gives 391*23 = 8993. Unchecked lets large
        /// part hashes wrap even in a checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 17;
                hashCode = (hashCode * 23) + ((BlankLinesAfterIfNextConstructIsSimilar != null) ? BlankLinesAfterIfNextConstructIsSimilar.GetHashCode() : 0);
                hashCode = (hashCode * 23) + ((BlankLinesAfterIfNextConstructIsDifferent != null) ? BlankLinesAfterIfNextConstructIsDifferent.GetHashCode() : 0);

                return hashCode;
            }
        }

        /// <summary>
        /// Returning null is the usual IXmlSerializable convention for supplying no schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The first Read moves off the current node, and the name found there becomes the
            // enclosing element whose end tag stops the loop.
            reader.Read();
            string parentname = reader.Name;
            bool exit = false;
            while (!exit && reader.Read())
            {
                switch (reader.NodeType)
                {
                    // Unrecognised elements are not skipped as a whole; the loop simply reads on
                    // through their content.
                    case XmlNodeType.Element:
                        if (reader.Name == "BlankLinesAfterIfNextConstructIsSimilar")
                        {
                            // A fresh part replaces any existing one and reads only the child's
                            // subtree.
                            BlankLinesAfterIfNextConstructIsSimilar = new SimpleBlankLinesCodeStyleOption();
                            BlankLinesAfterIfNextConstructIsSimilar.ReadXml(reader.ReadSubtree());
                        }
                        else if (reader.Name == "BlankLinesAfterIfNextConstructIsDifferent")
                        {
                            BlankLinesAfterIfNextConstructIsDifferent = new SimpleBlankLinesCodeStyleOption();
                            BlankLinesAfterIfNextConstructIsDifferent.ReadXml(reader.ReadSubtree());
                        }
                        break;
                        //return to parent element - exit
                    case XmlNodeType.EndElement:
                        if (reader.Name == parentname)
                            exit = true;
                        break;
                }
            }
        }

        /// <summary>
        /// A null part writes no element, so reading the output back into a new instance leaves
        /// that part null; the element names must match those ReadXml compares against.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (BlankLinesAfterIfNextConstructIsSimilar != null)
            {
                writer.WriteStartElement("BlankLinesAfterIfNextConstructIsSimilar");
                BlankLinesAfterIfNextConstructIsSimilar.WriteXml(writer);
                writer.WriteEndElement();
            }
            if (BlankLinesAfterIfNextConstructIsDifferent != null)
            {
                writer.WriteStartElement("BlankLinesAfterIfNextConstructIsDifferent");
                BlankLinesAfterIfNextConstructIsDifferent.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Applies the same bounds to both parts and skips any part that is null.
        /// </summary>
        public void Update(int minBlankLinesAfter, int maxBlankLinesAfter)
        {
            if (BlankLinesAfterIfNextConstructIsSimilar != null)
            {
                BlankLinesAfterIfNextConstructIsSimilar.Update(minBlankLinesAfter, maxBlankLinesAfter);
            }
            if (BlankLinesAfterIfNextConstructIsDifferent != null)
            {
                BlankLinesAfterIfNextConstructIsDifferent.Update(minBlankLinesAfter, maxBlankLinesAfter);
            }
        }
    }
}

using System.Collections.Generic;

namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// A value or expression read before it is added to the tree: a token (with the tag it gets in the tree)
    /// or a construct of parts, between the tokens First and Last.
    /// </summary>
    internal class CssValuePart
    {
        public int Tag;
        public int First;
        public int Last;
        public List<CssValuePart> Children;

        public static CssValuePart Token(int index, int tag)
        {
            return new CssValuePart { Tag = tag, First = index, Last = index };
        }

        /// <summary>
        /// The construct of the parts; a single part stands for itself.
        /// </summary>
        public static CssValuePart Construct(int tag, List<CssValuePart> parts)
        {
            if (parts.Count == 1)
            {
                return parts[0];
            }

            return new CssValuePart { Tag = tag, First = parts[0].First, Last = parts[parts.Count - 1].Last, Children = parts };
        }
    }
}

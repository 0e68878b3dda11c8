/*
 * A list option whose items are plain strings: each item is its own text, so the settings file
 * stores every string unchanged and reads it back unchanged.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.Settings.Collections
{
    public class StringList : StringProjectionList<string>
    {
        public StringList()
        {
        }

        public StringList(IEnumerable<string> collection)
            : base(collection)
        {
        }

        protected override string GetStringForValue(string value)
        {
            return value;
        }

        protected override string GetValueForString(string stringRep)
        {
            return stringRep;
        }
    }
}

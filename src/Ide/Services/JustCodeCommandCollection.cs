using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A group of commands that a part exports together, such as numbered placeholders whose text
    /// and action are set when a menu opens.
    /// </summary>
    public class JustCodeCommandCollection : List<JustCodeCommand>
    {
        public JustCodeCommandCollection(int capacity)
            : base(capacity)
        {
        }
    }
}

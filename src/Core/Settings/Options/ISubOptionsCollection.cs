using System.Collections.Generic;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// An option made of sub options, each shown on its own page.
    /// </summary>
    public interface ISubOptionsCollection
    {
        /// <summary>
        /// Lists the sub options that differ in <paramref name="modified"/>, with their page keys.
        /// </summary>
        IEnumerable<OptionUIInfo> DiffWith(ISubOptionsCollection modified);
    }
}

using System;
using System.Windows.Media;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.VS11Integration
{
    /// <summary>
    /// The theme colours of the IDE, read through its shell.
    /// </summary>
    public partial class VS11ColorsProvider
    {
        /// <summary>
        /// The IDE's colour for the key in its current theme; null when the shell is not there or has no such colour.
        /// </summary>
        private Color? TryGetColor(ThemeResourceKey key)
        {
            if (this.shell == null)
            {
                return null;
            }

            try
            {
                return this.shell.GetThemedWPFColor(key);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

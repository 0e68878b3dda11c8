/*
 * Holds the single toolbar instance; the private constructor leaves Instance as its only object.
 */
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.Commands
{
    /// <summary>
    /// The product's toolbar.
    /// </summary>
    public sealed class JustCodeToolbar : DynamicMenu
    {
        public static readonly JustCodeToolbar Instance = new JustCodeToolbar();

        private JustCodeToolbar()
        {
        }
    }
}

using System.Windows.Controls;

namespace Telerik.JustCode.UserInterface.Configuration.UI
{
    /// <summary>
    /// A page of the options dialog.
    /// </summary>
    public interface IConfigurationPage
    {
        Control UIControl { get; }
    }
}
